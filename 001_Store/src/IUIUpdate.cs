/// <summary>
/// Single-method interface; UITextLine implements UIUpdate to refresh its font and text.
/// </summary>
public interface IUIUpdate
{
    void UIUpdate();
}
