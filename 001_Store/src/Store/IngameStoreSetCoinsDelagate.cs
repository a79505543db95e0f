/*
 * Void callback signature that takes the new coin count as an int.
 */
namespace Store
{
    public delegate void IngameStoreSetCoinsDelagate(int _new);
}
