/*
 * Platform identifiers, with undef as the zero default and seven platforms after it.
 */
namespace CrossPromo
{
    public enum PlatformID
    {
        undef,

        ios,
        google,
        amazon,
        opera,
        samsung,
        windows,
        windowsPhone
    }
}
