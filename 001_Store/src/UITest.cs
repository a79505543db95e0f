/*
 * Draws one text label with IMGUI so that the target screen size fits inside the real screen.
 * Awake picks the font once. Each OnGUI scales GUI.matrix by the smaller screen-to-target ratio
 * times scaling, fills a style shared by all instances, computes an aligned rect, and then draws
 * the optional boxes and the label.
 */
using UnityEngine;

public class UITest : MonoBehaviour
{
    public bool wordWrap = true;
    public FontName fontName;
    public TextAnchor textAlign;

    public AlignX alignX;
    public AlignY alignY;

    public bool border;
    public bool show4to3ScreenRect;

    private Font font;

    public string text = "ananas";
    public Color fontColor = new Color(1f, 1f, 1f, 1f);

    public Rect dimension = new Rect(0f, 0f, 200f, 100f);
    public float scaling = 1f;

    /// <summary>
    /// Static, so every UITest shares one style; each OnGUI sets every field it uses before it
    /// draws.
    /// </summary>
    private static GUIStyle guiStyle = new GUIStyle();

    protected void Awake()
    {
        font = FontManager.GetBestFont(fontName);
    }

    protected void OnGUI()
    {
        float scaleFactor = GetMinScale() * scaling;
        Vector3 scale = new Vector3(scaleFactor, scaleFactor, 1f);
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);

        guiStyle.font = font;
        guiStyle.wordWrap = wordWrap;
        guiStyle.alignment = textAlign;
        guiStyle.normal.textColor = fontColor;

        Rect dim = GetAlignedDimension();

        // The box is the target size divided by scaling, so once the matrix is applied it covers
        // the target size times the min scale on screen.
        if (show4to3ScreenRect)
        {
            Vector2 target = UIScaleManager.GetTargetScreenSize();
            GUI.Box(new Rect(0f, 0f, target.x / scaling, target.y / scaling), string.Empty);
        }

        if (border)
        {
            GUI.Box(dim, string.Empty);
        }

        GUI.Label(dim, text, guiStyle);
    }

    private Rect GetAlignedDimension()
    {
        // x and y are divided by scaling because the matrix multiplies them back, so the offset
        // lands at dimension times the min scale.
        Rect apply = new Rect(dimension.x / scaling, dimension.y / scaling, dimension.width, dimension.height);
        Vector2 target = UIScaleManager.GetTargetScreenSize();
        float scale = GetMinScale() * scaling;
        // target.x times scaleX equals Screen.width over scale, which is the full screen width in
        // matrix units. For example, with a 1920-wide screen, a 1024x768 target and scaling 1, the
        // min scale is 1.40625 and the width is 1365.33, so Center with width 200 puts x at
        // 582.67.
        float scaleX = Screen.width / (target.x * scale);
        float scaleY = Screen.height / (target.y * scale);

        switch (alignX)
        {
            case AlignX.Left:
                {
                }
                break;
            case AlignX.Center:
                {
                    apply.x += target.x / 2f * scaleX;
                    apply.x -= dimension.width / 2f;
                }
                break;
            case AlignX.Right:
                {
                    apply.x += target.x * scaleX;
                    apply.x -= dimension.width;
                }
                break;
        }

        switch (alignY)
        {
            case AlignY.Top:
                {
                }
                break;
            case AlignY.Middle:
                {
                    apply.y += target.y / 2f * scaleY;
                    apply.y -= dimension.height / 2f;
                }
                break;
            case AlignY.Bottom:
                {
                    apply.y += target.y * scaleY;
                    apply.y -= dimension.height;
                }
                break;
        }

        return apply;
    }

    /// <summary>
    /// Ratio that fits the target inside the screen on both axes; for example, 1920x1080 against
    /// 1024x768 gives min(1.875, 1.406) = 1.406.
    /// </summary>
    private float GetMinScale()
    {
        Vector2 target = UIScaleManager.GetTargetScreenSize();
        float yscale = Screen.height / target.y;
        float xscale = Screen.width / target.x;
        float scale = Mathf.Min(xscale, yscale);
        return scale;
    }
}
