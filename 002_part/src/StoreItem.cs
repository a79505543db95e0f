/// <summary>
/// One store catalogue entry of Game.items: the store product id and the in-app it grants.
/// </summary>
[System.Serializable]
public class StoreItem {
	public string id;
	public InAppType type;
}
