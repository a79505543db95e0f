using UnityEngine;

/// <summary>
/// Each array is separate from inAppType: requiredInAppType gates whether the object shows,
/// displayQuickBuyInAppID lists quick-view items.
/// </summary>
public class InAppConnection : MonoBehaviour
{
    // The GameObject with this InAppConnection script
    // will be not displayed when the inApp item is purchased

    // This needed to be seperated from displayQuickBuyInAppID, because you always have to add
    // in app item/s even if you don't display them in the quick view.
    // example: You have a sheep that is only visible when you have a dog on the yard.

    public InAppType inAppType; // the inapp which has been purchased to hide this object
    public string inAppID; // the inapp id

    /// <summary>
    /// Every listed type must be owned for the object to show.
    /// </summary>
    public InAppType[] requiredInAppType; // these objects are required to show the object
    public string[] displayQuickBuyInAppID; // item in quickview 
}
