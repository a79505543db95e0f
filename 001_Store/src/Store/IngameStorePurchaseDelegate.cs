/*
 * Void callback signature that takes a product id string and a second bool flag.
 */
namespace Store
{
    public delegate void IngameStorePurchaseDelegate(string _id, bool _logFlurry);
}
