/*
 * Void callback signature that takes a single bool argument named _lock.
 */
namespace News
{
    public delegate void LockFocus(bool _lock);
}
