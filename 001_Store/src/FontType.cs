/// <summary>
/// Font kinds; numFonts (5) counts the entries before it, and none makes UITextField use FontName.
/// </summary>
public enum FontType
{
    normal,
    bold,
    universal,
    counter,
    opensans,
    numFonts,
    none,
}
