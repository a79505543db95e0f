/*
 * Two purchase types, standard and bundle, backed by 0 and 1.
 */
namespace Store
{
    public enum IapType
    {
        standard,
        bundle
    }
}
