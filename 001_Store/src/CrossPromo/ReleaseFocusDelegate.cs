/*
 * Void callback signature that takes no arguments and returns nothing.
 */
namespace CrossPromo
{
    public delegate void ReleaseFocusDelegate();
}
