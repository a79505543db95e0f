/// <summary>
/// Two font choices that UITest and UITextField pass to FontManager.GetBestFont.
/// </summary>
public enum FontName
{
    CooperBlack,
    Georgia
}
