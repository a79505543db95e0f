/*
 * Hands Google Mobile Ads purchase callbacks to Store.IngameStore, passing each product ID to
 * OnBuy before finishing the purchase.
 */
using GoogleMobileAds.Api;

public class AdmobPurchaseHandler : IDefaultInAppPurchaseProcessor
{
	public string AndroidPublicKey
	{
		get
		{
			return Store.IngameStore.PublicKey;
		}
	}

	public void ProcessCompletedInAppPurchase(IInAppPurchaseResult result)
	{
		Store.IngameStore.OnBuy(result.ProductId, false);
		result.FinishPurchase();
	}

	public void OnInAppPurchaseFinished(IInAppPurchaseResult result)
	{
		Store.IngameStore.OnBuy(result.ProductId, false);
		result.FinishPurchase();
	}

	public bool IsValidPurchase(string sku)
	{
		Store.IapItem item = Store.IngameStore.GetItem( sku );
		// A SKU counts as valid only when the store has an item for it whose amount is zero.
		return null != item && 0 == item.amount;
	}
}
