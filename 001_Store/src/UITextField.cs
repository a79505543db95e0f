/*
 * Draws a label or an editable text field with IMGUI at the position of the required UIElement,
 * scaling the GUI so the font shows at desiredFontSize. Start finds the UIElement, applies
 * startupLocaId when it is set, and fills the style. OnGUI skips its first two calls and keeps the
 * UIElement enabled only while there is text or editing is on. It then converts the bottom-up
 * position into a scaled top-down rect and draws.
 */
using UnityEngine;

[RequireComponent(typeof(UIElement))]
public class UITextField : MonoBehaviour
{
    public FontName font;
    /// <summary>
    /// Any value but none picks the font through FontManager.GetFont; none falls back to the
    /// FontName font.
    /// </summary>
    public FontType m_FontType = FontType.none;
    public int desiredFontSize;
    public Color fontColor;
    public string startupLocaId;
    public string text;
    public TextAnchor align;
    public bool wordWrap = true;
    public bool editable;
    public Vector2 dimension;

    [HideInInspector]
    public bool render = true;

    private int count;
    private UIElement uiElement;
    private GUIStyle guiStyle = new GUIStyle();

    private float scaleFactor;

    public bool textHasChanged = true;
    private bool textEmpty;

    public void Start()
    {
        uiElement = GetComponent<UIElement>();

        if (startupLocaId != null && startupLocaId != string.Empty)
        {
            SetLocalizedText(startupLocaId);
        }

        UpdateGUIStyle();
    }

    public void SetLocalizedText(string _locaId)
    {
        text = LocaManager.GetString(_locaId);
        textHasChanged = true;
    }

    public void SetText(string _text)
    {
        text = _text;
        textHasChanged = true;
    }

    public void SetDimension(int _x, int _y)
    {
        dimension.x = _x;
        dimension.y = _y;
    }

    public void OnGUI()
    {
        if (enabled == false || render == false)
        {
            return;
        }

        if (count < 2)
        {
            // wait some frames to be sure that the uiElement component is instantiated
            ++count;
            return;
        }

        if (editable == true)
        {
            uiElement.enabled = true;
            textEmpty = false;
        }
        else
        {
            // Emptiness is recomputed only while textHasChanged is set; empty non-editable text
            // disables the UIElement and skips drawing.
            if (textHasChanged == true)
            {
                textEmpty = text.Length == 0;
                uiElement.enabled = !textEmpty;
            }

            if (textEmpty == true)
            {
                return;
            }
        }

        // A higher zIndex gives a lower depth, which Unity draws on top; zIndex 5 gives 9995.
        GUI.depth = 10000 - uiElement.zIndex;

        guiStyle.wordWrap = wordWrap;
        guiStyle.alignment = align;

        Vector2 rectPos = uiElement.GetAccumulatedPosition();
        // Flips from bottom-up to top-down: a target height of 768, y of 100 and height of 50 give
        // a top edge at 618.
        rectPos.y = UIScaleManager.GetTargetScreenSize().y - rectPos.y - dimension.y;

        Rect rect = new Rect(rectPos.x, rectPos.y, dimension.x, dimension.y);

        rect = UIScaleManager.ApplyScaleInfo(rect);

        // ApplyScaleInfo yields screen pixels; dividing by scaleFactor cancels the GUI.matrix
        // scale applied below.
        rect.x /= scaleFactor;
        rect.y /= scaleFactor;
        rect.width /= scaleFactor;
        rect.height /= scaleFactor;

        UpdateGUIStyle();

        Vector3 scale = new Vector3(scaleFactor, scaleFactor, 1f);
        Matrix4x4 oldMatrix = GUI.matrix;
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);

        if (editable == true)
        {
            text = GUI.TextField(rect, text, guiStyle);
        }
        else
        {
            GUI.Label(rect, text, guiStyle);
        }

        GUI.matrix = oldMatrix;
    }

    private void UpdateGUIStyle()
    {
        Font use;
        if (m_FontType != FontType.none)
        {
            use = FontManager.GetFont(m_FontType);
        }
        else
        {
            use = FontManager.GetBestFont(font);
        }

        guiStyle.font = use;
        guiStyle.normal.textColor = fontColor;

        // For example, a desired size of 24, a font size of 48 and a UI scale of 1.5 give 0.75, so
        // the font is drawn at size 36, which is 24 times 1.5.
        scaleFactor = (desiredFontSize / (float)use.fontSize) * UIScaleManager.GetScale();
    }
}
