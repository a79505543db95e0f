/// <summary>
/// Horizontal snap choices; UITexture keeps the position for None and pins Left or Right to a
/// screen edge.
/// </summary>
public enum UIAlignX
{
    None,
    Left,
    Right
}
