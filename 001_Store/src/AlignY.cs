/// <summary>
/// Three vertical choices; UITest shifts Middle by half and Bottom by the full height.
/// </summary>
public enum AlignY
{
    Top,
    Middle,
    Bottom
}
