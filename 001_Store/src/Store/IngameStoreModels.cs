/*
 * Data types for the in-app store. IapItem is the inspector-configured description of one
 * purchasable item, plus runtime fields filled in later. SkuDetails and Purchase hold platform
 * product and purchase data. IapItem also answers whether an id belongs to it or to its bundle,
 * orders items by display priority, and computes how much time a special offer window has left.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using Store;


namespace Store
{
    [Serializable]
    public class SpecialOfferTime
    {
        /// <summary>
        /// Whole hours that GetTimeLeft turns into TimeSpan bounds; a window runs from start
        /// inclusive to end exclusive.
        /// </summary>
        public int hoursStart;
        public int hoursEnd;
    }


    //Google style purchase
    public class Purchase
    {
        public string ItemType;
        public string OrderId;
        public string PackageName;
        public string Sku;
        public long PurchaseTime;
        public int PurchaseState;
        public string DeveloperPayload;
        public string Token;
        public string OriginalJson;
        public string Signature;

        public string AppstoreName;
        public string Receipt;

        public Purchase(string _param)
        {
        }

    }



    //Google style SkuDetail
    public class SkuDetails
    {
        public string id;
        public string title;
        public string description;
        public string price;
        public decimal priceValue;
        public IapState state;

        public SkuDetails(string _id, string _title, string _description, string _price, decimal _priceValue, IapState _state)
        {
            id = _id;
            title = _title;
            description = _description;
            price = _price;
            priceValue = _priceValue;
            state = _state;
        }

    }

    [Serializable]
    public class IapItem
    {

        //Ids
        public string id;
        public Sprite icon;
        public Sprite banner;
        public Sprite screenshot;

        //Type
        public bool hideFromStore=false;
        public bool restoreInEditor=true;
        public bool isDiscountItem=false;
        public bool includedInFullVersion = true;
        public bool hideIfContentBought = true;

        public IapType type;
        /// <summary>
        /// Ids of the items a bundle contains; Contains only checks them when type is bundle.
        /// </summary>
        public string[] bundleContent;
        public SpecialOfferTime[] specialOfferTimes;
        public int coins;

        public int displayPriority;
        public int category;

        //Runtime values
        [HideInInspector]
        public IapState state;
        [HideInInspector]
        public int amount;
        [HideInInspector]
        public bool hide;
        [HideInInspector]
        public bool notified;

        public string locaIdTitle;
        public string locaIdDescription;

        [HideInInspector]
        public string price;
        [HideInInspector]
        public decimal priceValue;
        [HideInInspector]
        public string title;
        [HideInInspector]
        public string description;

        public string trackingApple;
        public string trackingAmazon;
        public string trackingGoogle;
        public string trackingWindows;

        public string trackingAppleCoins;
        public string trackingAmazonCoins;
        public string trackingGoogleCoins;
        public string trackingWindowsCoins;

        public string skuApple;
        public string skuAmazon;
        public string skuGoogle;
        public string skuWindows;

        /// <summary>
        /// True for the item's own id and, for a bundle, for any id listed in bundleContent; null
        /// or empty ids never match.
        /// </summary>
        public bool Contains(string _id)
        {
            if(string.IsNullOrEmpty(_id)) return false;

            if (id.Equals(_id)) return true;

            if (type != IapType.bundle || bundleContent == null) return false;

            for (int i = 0; i < bundleContent.Length; i++)
            {
                if (bundleContent[i].Equals(_id)) return true;
            }
            return false;
        }

		/// <summary>
		/// Matches only the item id or the Google sku, not the skus of the other stores.
		/// </summary>
		public bool HasIdOrSku(string _id){
			
			if(string.IsNullOrEmpty(_id)) return false;

			if (_id.Equals(id)) return true;
			if (_id.Equals(skuGoogle)) return true;

			return false;
		}


        /// <summary>
        /// Sorts ascending by displayPriority and fits List.Sort as a Comparison; equal priorities
        /// compare as 0.
        /// </summary>
        public static int Compare(IapItem _a, IapItem _b)
        {
            if (_a.displayPriority == _b.displayPriority) return 0;

            return _a.displayPriority > _b.displayPriority ? 1 : -1;
        }

        /// <summary>
        /// Returns TimeSpan.MaxValue when there are no offer windows. Otherwise it returns the time
        /// until the end of the first window that contains _time, or TimeSpan.MinValue when no
        /// window contains it. With an 18-to-22 window and _time 20:30, 1:30 is left.
        /// </summary>
        public TimeSpan GetTimeLeft(TimeSpan _time)
        {
            if(this.specialOfferTimes==null || this.specialOfferTimes.Length<1) return TimeSpan.MaxValue;

            for (var i = 0; i < this.specialOfferTimes.Length; i++)
            {
                var start = new TimeSpan(this.specialOfferTimes[i].hoursStart, 0, 0);
                var end = new TimeSpan(this.specialOfferTimes[i].hoursEnd, 0, 0);

                if (_time >= start && _time < end)
                {
                    var d = end - _time;
                    return d;
                }

            }

            return TimeSpan.MinValue;
        }

    }
}
