/*
 * Parameterless void callback signature in the News namespace.
 */
namespace News
{
    public delegate void RequestFocus();
}
