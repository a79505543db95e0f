/// <summary>
/// Font choices with undef as the zero default, followed by normal, bold and universal.
/// </summary>
public enum LocaTextFont
{
    undef,

    normal,
    bold,
    universal
}
