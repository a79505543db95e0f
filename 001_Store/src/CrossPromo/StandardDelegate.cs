/*
 * Parameterless void callback signature, used as the argument type of RequestFocusDelegate.
 */
namespace CrossPromo
{
    public delegate void StandardDelegate();
}
