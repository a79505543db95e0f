/*
 * Five editor platform values, ios through metro, valued 0 to 4.
 */
namespace Store
{
    public enum IapEditorPlatform
    {
        ios,
        google,
        amazon,
        wp8,
        metro
    }
}
