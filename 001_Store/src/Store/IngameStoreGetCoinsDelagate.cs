/*
 * Callback signature that takes no arguments and returns the coin count as an int.
 */
namespace Store
{
    public delegate int IngameStoreGetCoinsDelagate();
}
