/// <summary>
/// Three vertical anchors; UITextLine's first pass adds the full height for Top, half for Middle
/// and nothing for Bottom.
/// </summary>
public enum TextPositionY
{
    Top,
    Middle,
    Bottom
}
