/*
 * Void callback signature that takes a single StandardDelegate argument.
 */
namespace CrossPromo
{
    public delegate void RequestFocusDelegate(StandardDelegate _callback);
}
