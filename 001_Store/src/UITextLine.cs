/*
 * Shows text through a GUIText component that Start adds, refreshed on every UIUpdate call. Start
 * fills the text from labelLocaId unless text was set first. Each UIUpdate swaps the font when its
 * size changes and hides the GUIText when both labelLocaId and text are empty. Otherwise it places
 * the GUIText at the UIElement position, anchored by textPosX and textPosY against the rendered
 * text bounds.
 */
using UnityEngine;

[RequireComponent(typeof(UIElement))]
public class UITextLine : MonoBehaviour, IUIUpdate
{
    public string labelLocaId;
    public string fontName;

    public FontName font;
    public int desiredFontSize;
    public Color fontColor;
    public Vector2 dimension;

    [HideInInspector]
    public GUIText guitxt;

    private string text;
    /// <summary>
    /// -1 means no font has been assigned yet, so the first UpdateFont sets both font and material.
    /// </summary>
    private int lastFontSize = -1;

    public TextPositionX textPosX = TextPositionX.Center;
    public TextPositionY textPosY = TextPositionY.Middle;

    public void Start()
    {
        guitxt = gameObject.AddComponent<GUIText>();

        if (text == null || text == string.Empty)
        {
            if (labelLocaId != null && labelLocaId != string.Empty)
            {
                SetLocalizedText(labelLocaId);
            }
        }
    }

    public void UIUpdate()
    {
        UpdateFont();
        UpdateText();
    }

    public void SetText(string _text)
    {
        text = _text;
    }

    public void SetLocalizedText(string _locaId)
    {
        text = LocaManager.GetString(_locaId);
    }

    public void SetDimension(int _x, int _y)
    {
        dimension.x = _x;
        dimension.y = _y;
    }

    private void UpdateFont()
    {
        // UIUpdate can arrive before Start has added guitxt, in which case both helpers do
        // nothing.
        if (guitxt == null)
        {
            return;
        }

        Font use = FontManager.GetBestFont(font);
        // A change is detected by font size alone, so a different font with the same size is not
        // applied.
        if (lastFontSize != use.fontSize)
        {
            lastFontSize = use.fontSize;

            guitxt.font = use;
            guitxt.material = use.material;
        }
    }

    private void UpdateText()
    {
        if (guitxt == null)
        {
            return;
        }

        if ((labelLocaId == string.Empty) && (text == string.Empty))
        {
            guitxt.enabled = false;
            return;
        }

        guitxt.enabled = true;
        guitxt.text = text;

        guitxt.material.color = fontColor;

        UIElement uiElement = gameObject.GetComponent<UIElement>();
        Vector2 accumulatedPosition = uiElement.GetAccumulatedPosition();

        Rect rect = new Rect(accumulatedPosition.x, accumulatedPosition.y, dimension.x, dimension.y);

        // The current rendered screen bounds of the text, used to shift it relative to its anchor.
        Rect guiTextRect = guitxt.GetScreenRect();

        rect = ApplyPosition(rect, guiTextRect);

        guitxt.pixelOffset = new Vector2(rect.x, rect.y);
    }

    /// <summary>
    /// Works in two passes. Before scaling, it moves the anchor inside the dimension box, with y
    /// growing upward. After ApplyScaleInfo, it shifts by the rendered bounds: half or the full
    /// width left for Center or Right, and half or the full height up for Middle or Bottom. For
    /// example, position (100,50) with dimension 200x40, Center and Middle gives (200,70) before
    /// scaling; bounds of 80x20 then subtract 40 from x and add 10 to y.
    /// </summary>
    private Rect ApplyPosition(Rect rect, Rect bounds)
    {
        switch (textPosX)
        {
            case TextPositionX.Left:
                {
                    // do nothing
                }
                break;
            case TextPositionX.Center:
                {
                    rect.x += dimension.x / 2f;
                }
                break;
            case TextPositionX.Right:
                {
                    rect.x += dimension.x;
                }
                break;
        }

        switch (textPosY)
        {
            case TextPositionY.Top:
                {
                    rect.y += dimension.y;
                }
                break;
            case TextPositionY.Middle:
                {
                    rect.y += dimension.y / 2f;
                }
                break;
            case TextPositionY.Bottom:
                {
                    // do nothing
                }
                break;
        }

        // Converts the anchor from target units into screen pixels before the pixel-sized bounds
        // are applied.
        rect = UIScaleManager.ApplyScaleInfo(rect);

        switch (textPosX)
        {
            case TextPositionX.Left:
                {
                    // do nothing
                }
                break;
            case TextPositionX.Center:
                {
                    rect.x -= bounds.width / 2f;
                }
                break;
            case TextPositionX.Right:
                {
                    rect.x -= bounds.width;
                }
                break;
        }

        switch (textPosY)
        {
            case TextPositionY.Top:
                {
                    // do nothing
                }
                break;
            case TextPositionY.Middle:
                {
                    rect.y += bounds.height / 2f;
                }
                break;
            case TextPositionY.Bottom:
                {
                    rect.y += bounds.height;
                }
                break;
        }

        return rect;
    }
}
