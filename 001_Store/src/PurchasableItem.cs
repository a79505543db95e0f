using UnityEngine;

/// <summary>
/// Something bought with the game's money (horseshoes).
/// </summary>
public class PurchasableItem : MonoBehaviour
{
    public int price;
}
