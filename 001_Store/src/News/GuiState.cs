/*
 * Five GUI state values, off through hide, backed by 0 to 4.
 */
namespace News
{
    public enum GuiState
    {
        off,
        start,
        popup,
        news,
        hide
    }
}
