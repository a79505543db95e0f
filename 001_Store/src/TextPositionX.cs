/// <summary>
/// Three horizontal anchors; UITextLine offsets Center by half and Right by the full width.
/// </summary>
public enum TextPositionX
{
    Left,
    Center,
    Right
}
