using UnityEngine;

/// <summary>
/// One row of a purchasable list: shows the item's price, whether it is owned (selected) or new,
/// and tells the IPurchasableListPopup above it when a row the player can buy is clicked. A row
/// is buyable when not owned, available, affordable and not owned through an in-app pack;
/// otherwise its button is disabled.
/// </summary>
[RequireComponent(typeof(UIElement))]
public class PurchasableListElement : ScrollableListElement
{
    public UIButton button;
    public UITextField priceText;
    public GameObject newIcon;

    private int type;
    private PurchasableItem item;
    private bool owned;
    private bool isNew;
    private bool buyable;

    public void Setup(int _type, PurchasableItem _item, bool _owned, int _money, bool _isNew, bool _isAvailable)
    {
        type = _type;
        item = _item;
        owned = _owned;
        isNew = _isNew;
        buyable = !_owned && _isAvailable && _item.price <= _money && !(_item is DecoItem deco && DecoManager.IsDecoInAppPurchase(deco));

        UIButton.SetButtonListener(gameObject, button.name, gameObject, "OnClicked");
        Populate();
    }

    /// <summary>
    /// Also run by the list each time the row scrolls into view and is activated again.
    /// </summary>
    public override void Populate()
    {
        button.SetSelected(owned);
        button.SetState((buyable || owned) ? ButtonState.Idle : ButtonState.Disabled);
        priceText.SetText(owned ? string.Empty : item.price.ToString());
        newIcon.SetActive(isNew);
    }

    public override void SetOffset(Vector2 _offset)
    {
        GetComponent<UIElement>().offset = _offset;
    }

    public void OnClicked(EventInfo _info)
    {
        if (buyable == false)
        {
            return;
        }

        for (Transform t = transform.parent; t != null; t = t.parent)
        {
            IPurchasableListPopup popup = t.GetComponent<IPurchasableListPopup>();
            if (popup != null)
            {
                popup.OnElementClicked(type, item, this);
                return;
            }
        }
    }
}
