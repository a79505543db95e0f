using UnityEngine;

/// <summary>
/// Base of the UI kit: a layout position (y up from the bottom, in target screen units) that adds
/// up along the parent chain; the other UI components on the object draw and hit-test from it.
/// </summary>
public class UIElement : MonoBehaviour
{
    public Vector2 position;
    public Vector2 offset;
    public int zIndex;
    public UIAlignX alignX = UIAlignX.None;
    public UIAlignY alignY = UIAlignY.None;
    public bool floorPixelInset;

    /// <summary>
    /// Position plus offset of this element and of every UIElement above it.
    /// </summary>
    public Vector2 GetAccumulatedPosition()
    {
        Vector2 pos = Vector2.zero;
        for (Transform t = transform; t != null; t = t.parent)
        {
            UIElement element = t.GetComponent<UIElement>();
            if (element != null)
            {
                pos += element.position + element.offset;
            }
        }
        return pos;
    }

    /// <summary>
    /// The rect the element covers on screen in GUI coordinates (origin top-left), placed the way
    /// UITexture places its texture. Its size is that of the UIButton's idle texture, else of the
    /// UITexture's scaled texture; without one the rect is empty.
    /// </summary>
    public Rect GetScreenRect()
    {
        Vector2 size = GetSize();
        Vector2 pos = GetAccumulatedPosition();
        Rect rect = UIScaleManager.ApplyScaleInfo(new Rect(pos.x, pos.y, size.x, size.y));
        float uiScale = UIScaleManager.GetScale();

        if (alignX == UIAlignX.Left)
        {
            rect.x = offset.x * uiScale;
        }
        else if (alignX == UIAlignX.Right)
        {
            rect.x = Screen.width + offset.x * uiScale;
        }

        if (alignY == UIAlignY.Top)
        {
            rect.y = -offset.y * uiScale;
        }
        else if (alignY == UIAlignY.Bottom)
        {
            rect.y = Screen.height + offset.y * uiScale - size.y * uiScale;
        }
        else
        {
            rect.y = Screen.height - rect.y - size.y * uiScale;
        }

        return floorPixelInset ? BrinozaUtils.FloorRect(rect) : rect;
    }

    private Vector2 GetSize()
    {
        UIButton button = GetComponent<UIButton>();
        if (button != null && button.textureIdle != null)
        {
            return new Vector2(button.textureIdle.width, button.textureIdle.height);
        }
        UITexture uiTexture = GetComponent<UITexture>();
        if (uiTexture != null && uiTexture.texture != null)
        {
            return new Vector2(uiTexture.texture.width * uiTexture.scale.x, uiTexture.texture.height * uiTexture.scale.y);
        }
        return Vector2.zero;
    }
}
