/*
 * Void callback signature that receives the ClickTarget value that was clicked.
 */
namespace News
{
    public delegate void OnButtonClick(ClickTarget _clickType);
}
