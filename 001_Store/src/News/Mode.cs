/*
 * Six platform modes valued 0 to 5; unlike PlatformID, it has no undef entry.
 */
namespace News
{
    public enum Mode
    {
        ios,
        google,
        amazon,
        samsung,
        windows,
        windowsPhone,
    }
}
