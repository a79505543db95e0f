/*
 * Void callback signature that takes a single bool lock flag.
 */
namespace Store
{
    public delegate void IngameStoreLockFocusDelegate(bool _lock);
}
