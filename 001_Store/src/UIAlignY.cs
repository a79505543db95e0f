/// <summary>
/// Vertical snap choices; UITexture keeps the position for None and pins Top or Bottom to a screen
/// edge.
/// </summary>
public enum UIAlignY
{
    None,
    Top,
    Bottom
}
