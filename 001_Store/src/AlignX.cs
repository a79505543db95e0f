/// <summary>
/// Three horizontal choices; UITest shifts Center by half and Right by the full width.
/// </summary>
public enum AlignX
{
    Left,
    Center,
    Right
}
