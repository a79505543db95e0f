// Stand-in for the Google Mobile Ads SDK (GoogleMobileAds.Api): the in-app purchase processor
// interfaces an app implements; no ad service calls them here.
namespace GoogleMobileAds.Api
{
	public interface IInAppPurchaseResult
	{
		string ProductId { get; }
		void FinishPurchase();
	}

	public interface IDefaultInAppPurchaseProcessor { }
}
