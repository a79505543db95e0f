/*
 * Void callback signature that takes a single bool visibility flag.
 */
namespace Store
{
    public delegate void IngameStoreVisibilityDelegate(bool _visible);
}
