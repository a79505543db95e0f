/// <summary>
/// Callback contract that receives a type code, the clicked item and its list element.
/// </summary>
public interface IPurchasableListPopup
{
    void OnElementClicked(int _type, PurchasableItem _item, PurchasableListElement _element);
}
