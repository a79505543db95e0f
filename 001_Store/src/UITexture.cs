/*
 * Draws one texture with IMGUI on each OnGUI, sized as the texture times scale and placed at the
 * UIElement position converted to screen pixels. The UIElement alignX and alignY can pin it to a
 * screen edge plus a scaled offset; otherwise y is flipped to top-down. The rect is optionally
 * floored, drawn at the zIndex depth with alpha, and kept for GetRect.
 */
using UnityEngine;

[RequireComponent(typeof(UIElement))]
public class UITexture : MonoBehaviour
{
    public Texture2D texture;
    private UIElement uiElement;

    [HideInInspector]
    public Vector2 scale = Vector2.one;
	protected float alpha = 1f;

    private Rect rect = new Rect(0f, 0f, 0f, 0f);

    public void Awake()
	{
		uiElement = GetComponent<UIElement>();
    }

	public void OnGUI()
	{
        if (enabled == false)
        {
            return;
        }

		if (texture == null)
		{
			Debug.LogWarning("ui texture is null: " + this);
			return;
		}

        Vector2 accumulatedPos = uiElement.GetAccumulatedPosition();
        Vector2 textureDimension = new Vector2(0f, 0f);
        if (texture != null)
        {
            textureDimension.x = texture.width * scale.x;
            textureDimension.y = texture.height * scale.y;
        }

		rect = new Rect(accumulatedPos.x, accumulatedPos.y, textureDimension.x, textureDimension.y);

        rect = UIScaleManager.ApplyScaleInfo(rect);

        float uiScale = UIScaleManager.GetScale();

		// Right starts x at the screen's right edge, so only a negative offset.x brings the
		// texture on screen.
		if (uiElement.alignX == UIAlignX.Left)
		{
            rect.x = 0f;
            rect.x += uiElement.offset.x * uiScale;
        }
		else if (uiElement.alignX == UIAlignX.Right)
		{
            rect.x = Screen.width;
            rect.x += uiElement.offset.x * uiScale;
		}

        if (uiElement.alignY == UIAlignY.Top)
        {
            // The texture's top edge sits on the screen's top edge, moved by the offset.
            rect.y = 0f;
            rect.y -= uiElement.offset.y * uiScale;
        }
        else if (uiElement.alignY == UIAlignY.Bottom)
        {
            // Bottom with a screen height of 768, offset 0, height 64 and UI scale 1.5 puts the
            // top edge at 672; the scale field is not applied here.
            rect.y = Screen.height;
            rect.y += uiElement.offset.y * uiScale;
            rect.y -= texture.height * uiScale;
        }
        else
        {
            // None flips the scaled bottom-up y into top-down GUI coordinates.
            rect.y = Screen.height - rect.y - rect.height;
        }

        if (uiElement.floorPixelInset == true)
        {
            rect = BrinozaUtils.FloorRect(rect);
        }

        GUI.depth = 10000 - uiElement.zIndex;

		GUI.color = new Color(1f, 1f, 1f, alpha);
		GUI.DrawTexture(rect, texture);
        GUI.color = Color.white;
	}

    public Rect GetRect()
    {
        return rect;
    }

    /// <summary>
    /// Height in scaled pixels, ignoring the scale field; returns 0 when there is no texture.
    /// </summary>
    public float GetHeight()
    {
        if (texture == null)
        {
            return 0f;
        }

        return texture.height * UIScaleManager.GetScale();
    }
}
