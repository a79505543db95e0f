/*
 * Callback signature that maps a string id to the string returned for it.
 */
namespace Store
{
    public delegate string LocaDelegate(string _locaID);
}
