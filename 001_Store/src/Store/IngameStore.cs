/*
 * Runs an in-game item store on top of Unity IAP: one persistent instance registers each
 * configured item as a non-consumable Google Play product, then merges inventory results and
 * purchase callbacks into its own items array. Ownership is an amount per item, saved to
 * PlayerPrefs as a semicolon list with the coin balance, and items can also be bought with coins.
 * After each change, CountNewItems recomputes item states, including timed offers counted from a
 * stored first-start time, and UpdateBundles rebuilds the IngameStoreUI list from them. Static
 * callbacks let the game supply localisation, coin storage and purchase notification.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Store
{
	/// <summary>
	/// Works as a scene-persistent singleton: most static members read the static instance, so they
	/// need Awake to have run first, and Unity IAP reports back through the IStoreListener methods
	/// below.
	/// </summary>
	public class IngameStore : MonoBehaviour, IStoreListener
	{
		//---------------------
		public static IngameStoreLockFocusDelegate LockCallback { get {return lockCallback;} set { lockCallback = value;}}
		//---------------------
		public static IngameStoreVisibilityDelegate StoreVisibilityCallback { get {return storeVisibilityCallback;} set { storeVisibilityCallback = value;}}
		//---------------------
		public static LocaDelegate LocaCallback { get {return locaCallback;} 
			set 
			{ 
				// Setting the callback fills in only titles and descriptions that are still empty
				// and have a loca id, so text already set by the store or an earlier call is kept;
				// with no instance yet the fill-in waits until Awake reassigns the callback.
				locaCallback = value;
				if (instance == null)
					return;

				for (int i=0; i<instance.items.Length; i++) 
				{
					if (!string.IsNullOrEmpty (instance.items [i].locaIdTitle) && string.IsNullOrEmpty (instance.items [i].title)) 
					{
						instance.items [i].title = locaCallback (instance.items [i].locaIdTitle);
					}
					if (!string.IsNullOrEmpty (instance.items [i].locaIdDescription) && string.IsNullOrEmpty (instance.items [i].description)) 
					{
						instance.items [i].description = locaCallback (instance.items [i].locaIdDescription);
					}
				}
			}
		}
		//---------------------
		public static IngameStorePurchaseDelegate PurchaseCallback { get {return purchaseCallback;} set { purchaseCallback = value;}}
		//---------------------
		public static IngameStorePurchaseDelegate BuyWithCoinsCallback { get {return buyWithCoinsCallback;} set { buyWithCoinsCallback = value;}}
		//---------------------
		public static IngameStoreGetCoinsDelagate GetCoinsCallback { get {return m_GetCoinsCallback;} set { m_GetCoinsCallback = value;}}
		//---------------------
		public static IngameStoreSetCoinsDelagate SetCoinsCallback { get {return m_SetCoinsCallback;} set { m_SetCoinsCallback = value;}}

		/// <summary>
		/// Key of the current save format, whose first field is the coin count; the older key below
		/// holds only id and amount pairs.
		/// </summary>
		public const string savekeyNew = "ItemStoreNew";
		public const string savekey = "ItemStore";
		public const string savekeyFirstStart = "FirstStart";
		/// <summary>
		/// Stored under the "discountEndTime" PlayerPrefs key to mark the discount as finished, so
		/// later reads stop parsing it as a date.
		/// </summary>
		public static string DISCOUNT_ENDED = "-";
		private static IStoreController storeController;
		private static IExtensionProvider storeExtensionProvider;

		/// <summary>
		/// True from InitiatePurchase until a purchase, failure or inventory callback clears it;
		/// OnBuy and Restore refuse to start while it is set.
		/// </summary>
		public static bool busy { get; protected set; }
		public static bool initialized { get; protected set; }

		// store state parameter
		public static int numItemsAvailable { get; protected set; }
		private static int m_Coins;
		/// <summary>
		/// Coin storage moves to the game when the get and set callbacks are assigned; m_Coins is
		/// used only while the matching callback is null, so assigning just one of them splits
		/// reads and writes between two places.
		/// </summary>
		public static int coins { 
			get 
			{
				if (m_GetCoinsCallback != null)
					return m_GetCoinsCallback.Invoke();
				return m_Coins;
			} 
			protected set 
			{
				if (m_SetCoinsCallback != null)
					m_SetCoinsCallback.Invoke (value);
				else
					m_Coins = value;
			}
		}
		public static bool fullVersion { get; protected set; }
		//-------------------------
		// store list of items
		public IapItem[] items;
		//-------------------------
		// Use iap in editor?
		public IapEditorPlatform editorPlatform = IapEditorPlatform.google;
		//-------------------------
		// days before special offer's timer ends
		public int discountDays;
		//-------------------------
		// android google billing key free version
		[TextArea(13,10)]
		public string googleBillingFree;
		//-------------------------
		// android google billing key full version
		[TextArea(13,10)]
		public string googleBillingFull;
		//-------------------------

		private static IngameStoreLockFocusDelegate lockCallback;
		private static IngameStoreVisibilityDelegate storeVisibilityCallback;
		private static LocaDelegate locaCallback;
		private static IngameStorePurchaseDelegate purchaseCallback;
		private static IngameStorePurchaseDelegate buyWithCoinsCallback;
		private static IngameStoreGetCoinsDelagate m_GetCoinsCallback;
		private static IngameStoreSetCoinsDelagate m_SetCoinsCallback;

		/// <summary>
		/// Set by the first Awake only; later copies destroy themselves so every static member sees
		/// this one instance.
		/// </summary>
		private static IngameStore instance;

		/// <summary>
		/// Start of the special-offer period; DateTime.MinValue means the timer has not been
		/// started, which StartSpecialOfferTimer checks.
		/// </summary>
		private System.DateTime timeFirstStart;
	
		public static string PublicKey 
		{
			get {return instance.googleBillingFree;}
		}

		/// <summary>
		/// Order matters: instance is set before reassigning LocaCallback so its setter can reach
		/// the items, and Load runs before purchasing starts so saved amounts exist when the
		/// store's inventory arrives.
		/// </summary>
		private void Awake()
		{
			Debug.Log ("IngameStore: Awake");

			fullVersion = false;
			if( instance != null )
			{
				Destroy( gameObject );
				return;
			}
			instance = this;

			if( locaCallback != null )
				LocaCallback = locaCallback;

			DontDestroyOnLoad( gameObject );
			Load();
			
			var module = StandardPurchasingModule.Instance();
			module.useFakeStoreUIMode = FakeStoreUIMode.Default;

			var builder = ConfigurationBuilder.Instance(module);
			// The Google Play public key comes from googleBillingFree; googleBillingFull is not
			// read here.
			builder.Configure<IGooglePlayConfiguration>().SetPublicKey(googleBillingFree);

			for (int i=0; i<items.Length; i++)
			{
				string id = items[i].id;
				string resID = "GooglePlay";
				string skuid = items[i].skuGoogle;

				// Each item is registered under its own id, with its Google SKU as the Google Play
				// store id, so store callbacks can report either id or SKU.
				builder.AddProduct(id, ProductType.NonConsumable, new IDs(){
					{skuid, resID },
				});
				Debug.Log ("IngameStore: add product: " + resID + " - " + id + " - " + skuid );
			}
			// Initialization is asynchronous; the result arrives later through OnInitialized or
			// OnInitializeFailed on this object.
			UnityPurchasing.Initialize(this, builder);
		}

		/// <summary>
		/// Converts every store product into a SkuDetails and feeds it through the same merge path
		/// as a restore, so items with a receipt become owned and priced items get localized titles
		/// and prices.
		/// </summary>
		public void OnInitialized(IStoreController _controller, IExtensionProvider _extensions)
		{
			Debug.Log("IngameStore: OnInitialized - " + _controller.products.all.Length + " items found!");
			storeController = _controller;
			storeExtensionProvider = _extensions;
			initialized = true;
			//---------------------
			SkuDetails[] products = new SkuDetails[storeController.products.all.Length];
			for (int i=0; i<products.Length; i++) 
			{
				// A product with a receipt counts as purchased, otherwise as available when the
				// store offers it; anything else stays undef and the merge below ignores it.
				IapState state = IapState.undef;
				if (storeController.products.all [i].receipt != null)
					state = IapState.purchased;
				else if (storeController.products.all [i].availableToPurchase)
					state = IapState.available;
				products [i] = new SkuDetails (storeController.products.all [i].definition.id, storeController.products.all [i].metadata.localizedTitle, storeController.products.all [i].metadata.localizedDescription, storeController.products.all [i].metadata.localizedPriceString, storeController.products.all[i].metadata.localizedPrice, state);
			}
			OnQueryInventorySucceededEvent (products);
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			switch (error)
			{
				case InitializationFailureReason.AppNotKnown:
					Debug.LogError("IngameStore: OnInitializeFailed (Is your App correctly uploaded on the relevant publisher console?)");
					break;
				case InitializationFailureReason.PurchasingUnavailable:
					Debug.Log("IngameStore: OnInitializeFailed (Billing disabled!)");
					break;
				case InitializationFailureReason.NoProductsAvailable:
					Debug.Log("IngameStore: OnInitializeFailed (No products available for purchase!)");
					break;
				default:
					Debug.Log("IngameStore: OnInitializeFailed (unknown error)");
					break;
			}

			// busy is cleared so a later OnBuy is not refused forever after a failed start.
			busy = false;
		}

		void Update()
		{
		}

		void OnDeferred(Product item)
		{
			Debug.Log ("IngameStore: OnDeferred: " + item.definition.id);
		}

		void OnTransactionsRestored(bool success)
		{
			Debug.Log ("IngameStore: OnTransactionsRestored " + success);

			if (success) 
			{
				OnQueryInventorySucceededEvent (GenerateDetails (storeController.products));
			} 
			else
			{
				busy = false;
			}
		}

		/// <summary>
		/// Returns false when busy, when the item is already owned, when the id matches no item, or
		/// when a coin purchase lacks coins; true means the coin purchase finished or a store
		/// purchase was started and busy is now set until a callback clears it.
		/// </summary>
		public static bool OnBuy( string _id, bool _payWithCoins)
		{
			Debug.Log ("IngameStore: OnBuy " + _id + " - " + _payWithCoins);

			if( busy )
			{
				Debug.LogError("IngameStore: still busy on buy!");
				return false;
			}
			string skuWindows = string.Empty;
			for( int i=0; i<instance.items.Length; i++ )
			{
				if( string.Equals( instance.items[i].id, _id ) )
				{
					skuWindows = instance.items[i].skuWindows;
					//----------
					if( instance.items[i].amount > 0 )
					{
						Debug.LogError("IngameStore: item \"" + _id + "\" allready bought!");
						return false;
					}
					//----------
					if( _payWithCoins )
						return instance.BuyPerCoins( instance.items[i] );
					else
					{
						storeController.InitiatePurchase(_id);
						busy = true;
						return true;
					}
				}
			}
			Debug.LogError( "IngameStore: item \"" + _id + "\" not found!");
			return false;
		}

		public static void Restore()
		{
			Debug.Log ("IngameStore: Restore");

			if( busy )
			{
				Debug.LogError("IngameStore: still busy, skipped Restore()");
				return;
			}
			// The flag is set and cleared at once, so Restore returns without starting any store
			// request.
			busy = true;
			busy = false;
		}

		public static List<string> GetPurchasedIAPs()
		{
			List<string> result = new List<string>();
			for( int i=0; i<instance.items.Length; i++ )
			{
				if( instance.items[i].amount > 0 )
					result.Add( instance.items[i].id );
			}

			return result;
		}

		/// <summary>
		/// Matches only the item id, not the Google SKU, and an unknown id reads as not purchased.
		/// </summary>
		public static bool IsPurchased( string _id )
		{
			for( int i=0; i<instance.items.Length; i++ )
			{
				if( instance.items[i].id.Equals( _id ) )
					return instance.items[i].amount > 0;
			}
			return false;
		}

		/// <summary>
		/// Returns the stored item object itself, so changes made by the caller affect the store's
		/// state; null for an unknown id.
		/// </summary>
		public static IapItem GetItem( string _id )
		{
			for (int i=0; i<instance.items.Length; i++)
			{
				if (instance.items [i].id.Equals (_id))
					return instance.items [i];
			}
			Debug.LogError("IapItem " + _id + " not found!");
			return null;
		}

		/// <summary>
		/// Merges store results into items: purchased products mark the item and its bundle content
		/// owned, available products copy title, description and price, then states, the list and
		/// the save are refreshed.
		/// </summary>
		public void OnQueryInventorySucceededEvent(SkuDetails[] _products)
		{
			string log = "IngameStore: OnQueryInventorySucceededEvent:\n";

			for (int i = 0; i < _products.Length; i++) 
			{
				log += "item: " + _products[i].id + " " + _products[i].title + " " + _products[i].price + " " + _products[i].priceValue + "\n";
			}
			Debug.Log (log);
			//--------------
			// find available items
			for( int i=0; i<_products.Length; i++ )
			{
				if (_products [i].state == IapState.purchased)
				{
					// update in-game store item
					for ( int x=0; x<items.Length; x++ )
					{
						// Purchased products match by item id only, while available ones below
						// match through HasIdOrSku.
						if( items[x].id.Equals( _products[i].id ) )
						{
							SetBought (items [x]);
						}
					}
					continue;
				}
				else if (_products[i].state == IapState.available)
				{
					// update in-game store item
					for (int x = 0; x < items.Length; x++) 
					{
						if (items [x].HasIdOrSku (_products [i].id)) 
						{
							if (!string.IsNullOrEmpty (_products [i].title)) 
							{
								// Keeps only the text before the first '(': a title "Gold Pack (My
								// Game)" becomes "Gold Pack ", trailing space included.
								if (_products [i].title.IndexOf ('(') >= 0) 
								{
									items [x].title = _products [i].title.Substring (0, _products [i].title.IndexOf ('('));
								} 
								else 
								{
									items [x].title = _products [i].title;
								}
							}
							if (!string.IsNullOrEmpty (_products [i].description)) 
							{
								items [x].description = _products [i].description;
							}
							items [x].priceValue = _products [i].priceValue;
							items [x].price = _products [i].price;
							Debug.Log ("IngameStore: item found: " + _products [i].id + " " + items [x].title + " " + items [x].price + " " + items [x].priceValue);
							break;
						}
						Debug.Log ("IngameStore: item not found");
					}
				}
			}

			busy = false;
			// CountNewItems runs before UpdateBundles because the list build reads the states it
			// assigns.
			CountNewItems(true);
			UpdateBundles(string.Empty, false);
			Save();
			// Once every item is owned, the UI start button is switched off.
			if (IsEverythingPurchased())
				IngameStoreUI.ShowStartButton(false);
		}

		public void OnQueryInventoryFailedEvent(string _error)
		{
			Debug.Log("IngameStore: OnQueryInventoryFailedEvent " + _error);

			busy = false;
		}

		public void OnRestoreSucceededEvent()
		{
			Debug.Log("IngameStore: OnRestoreSucceededEvent()");

			busy = false;

			UpdateBundles(string.Empty, false);
			Save();
		}

		/// <summary>
		/// Returning Complete tells Unity IAP the purchase is finished, so it is not delivered
		/// again on the next start.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _e)
		{
			Debug.Log("IngameStore: Purchase OK: " + _e.purchasedProduct.definition.id);
			Debug.Log("IngameStore: Receipt: " + _e.purchasedProduct.receipt);
			OnPurchase( _e.purchasedProduct.definition.id);
			return PurchaseProcessingResult.Complete;
		}

		/// <summary>
		/// Matches the reported id against item id or Google SKU, marks the first match and its
		/// bundle content owned, logs tracking, then refreshes states, the list, the purchase
		/// callback and the save, and clears busy.
		/// </summary>
		public void OnPurchase( string _id)
		{
			Debug.Log ("IngameStore: OnPurchase: " + _id);

			bool found=false;
			// Stays 0 when nothing matches, so the list refresh then uses the first item's id.
			int index=0;
			for( int i=0; i<items.Length; i++ )
			{
				found = items[i].id.Equals(_id);
				if (!found)
					found = items [i].skuGoogle.Equals (_id);
				if (found) 
				{
					index = i;
					items[i].amount = 1;
					TrackPurchaseAdjust( items[i], false );
					//------------
					// also buy all bundle content
					if( items[i].bundleContent != null && items[i].bundleContent.Length > 0 )
					{
						for( int o=0; o<items[i].bundleContent.Length; o++ )
							SetAmount( items[i].bundleContent[o], 1 );
					}
					break;
				}
			}
			//-----------------
			CountNewItems(true);
			// update bundle purchases
			UpdateBundles(items[index].id, true);

			// Passing false notifies only items not notified before, so earlier purchases are not
			// reported again.
			NotifyIAPs(false);
			Save();
			busy = false;
		}

		public void OnPurchaseFailed( Product _item, PurchaseFailureReason _r)
		{
			Debug.Log ("IngameStore.OnPurchaseFailed: " + _item.definition.id + " - " + _r);
			busy = false;
		}

		// Loads buy state
		private void Load()
		{

			// The stored first-start time must be in the exact format written by this class, or
			// ParseExact throws.
			if (PlayerPrefs.HasKey (savekeyFirstStart))
			{
				timeFirstStart = System.DateTime.ParseExact (PlayerPrefs.GetString (savekeyFirstStart), "yyyy-MM-dd HH:mm:ss", null);
			}
			else
			{
				// A first run stores MinValue, meaning the offer timer has not started yet.
				timeFirstStart = System.DateTime.MinValue;
				PlayerPrefs.SetString (savekeyFirstStart, timeFirstStart.ToString ("yyyy-MM-dd HH:mm:ss"));
			}
		
			// Amounts are reset before reading so only saved entries end up owned.
			for( int i=0; i<items.Length; i++ )
				items[i].amount = 0;

			if( PlayerPrefs.HasKey(savekeyNew) )
				coins = Mathf.Max( coins, ParseSaveData( PlayerPrefs.GetString( savekeyNew ), 1 ));

			if( PlayerPrefs.HasKey(savekey) )
				coins = Mathf.Max( coins, ParseSaveData( PlayerPrefs.GetString( savekey ), 0 ));

			CountNewItems(false);
			IngameStoreUI.UpdateCoins();
		}

		/// <summary>
		/// Reads id and amount pairs starting at _offset. For "50;sword;1;" split gives
		/// ["50","sword","1",""]; with offset 1 the first pair is datalist[1] and datalist[2],
		/// sword gets 1, the next check 4 &lt;= 4 stops the loop, and 50 is returned as coins.
		/// </summary>
		private int ParseSaveData( string _data, int _offset )
		{
			Debug.Log( "IngameStore - Load (offset " + _offset + "):" + _data );
			string[] datalist = _data.Split(';');
			//---
			for( int i=0; i<9999; i++ )
			{
				if( datalist.Length <= i*2+_offset+1 )
					break;
				string key = datalist[i*2+_offset];
				// A non-numeric amount throws here, and the loop ends at the first pair missing
				// its amount.
				int val = int.Parse( datalist[i*2+_offset+1] );
				SetAmount( key, val );
				Debug.Log( "IngameStore Saved Purchase: '" + key + "(" + val + ")" );
			}

			return (_offset>0)?int.Parse(datalist[0]):0;
		}

		// Saves current state
		private void Save()
		{
			// Writes coins first, then "id;amount;" for each owned item, the format ParseSaveData
			// reads with offset 1; the old key is never rewritten.
			string data = "" + coins + ";";
			//---
			for( int i=0; i<items.Length; i++ )
			{
				if( items[i].amount > 0 )
					data = data + items[i].id + ";" + items[i].amount + ";";
			}
			//---
			PlayerPrefs.SetString( savekeyNew, data );
		}

		/// <summary>
		/// Assigns each item's state and counts items that can still be bought: standard items are
		/// purchased or counted, timed specials are hidden, available or counted.
		/// </summary>
		private int CountNewItems( bool _updateDisplay )
		{
			numItemsAvailable = 0;

			// items always available to buy
			for( int i=0; i<items.Length; i++ )
			{
				// skip limited time offers
				if( items[i].type != IapType.standard )
					continue;
				//---------
				// bought items
				if( items[i].amount > 0 )
					items[i].state = IapState.purchased;
				else
					numItemsAvailable++;
			}

			// active specials only
			for( int i=0; i<instance.items.Length; i++ )
			{
				// skip always available
				if( items[i].type == IapType.standard )
					continue;
				//---------
				// bought items
				if( items[i].amount > 0 || items[i].GetTimeLeft(System.DateTime.Now - instance.timeFirstStart) <= System.TimeSpan.MinValue )
				{
					items[i].state = IapState.hidden;
					continue;
				}
				//---------
				// available time period
				instance.items[i].state = IapState.available;
				decimal boughtValue = 0;
				// Item is a bundle, hide when contained items were purchased
				for( int o=0; o<items.Length; o++ )
				{
					// skip limited time offers
					if( items[o].type != IapType.standard )
						continue;
					// Only owned standard items contained in the special are considered; with
					// hideIfContentBought one such item hides the special, otherwise their prices
					// are summed.
					if( instance.items[o].state == IapState.purchased && items[i].Contains(instance.items[o].id) )
					{
						if( instance.items[i].hideIfContentBought )
						{
							instance.items[i].state = IapState.hidden;
							break;
						}
						else
							boughtValue = boughtValue + instance.items[o].priceValue;
					}
				}
				//---------
				if( instance.items[i].state != IapState.hidden )
				if( boughtValue > instance.items[i].priceValue )
				{
					instance.items[i].state = IapState.hidden;
				}
				//---------
				if( instance.items[i].state == IapState.available )
					numItemsAvailable++;
			}
			//---------
			if( _updateDisplay )
				IngameStoreUI.SetNumNewItems( numItemsAvailable );
			return numItemsAvailable;
		}

		/// <summary>
		/// Wraps a single id into a one-element array; an empty id becomes null, which selects the
		/// full list view below.
		/// </summary>
		public static bool UpdateBundles( string _sortID, bool _freshBought )
		{
			string[] sorts = null;
			if (!string.IsNullOrEmpty (_sortID)) 
			{
				sorts = new string[1];
				sorts [0] = _sortID;
			}
			return UpdateBundles (sorts, _freshBought);
		}

		private static System.Predicate<IapItem> FindById( string _id )
		{
			return delegate(IapItem item) {
				return item.id == _id;
			};
		}

		/// <summary>
		/// Rebuilds the UI list from item states: with no ids or after a fresh purchase it shows
		/// available items then purchased ones, otherwise the given ids first, then other unowned
		/// items, then owned ones. Always returns false.
		/// </summary>
		public static bool UpdateBundles( string[] _sortID, bool _freshBought)
		{
			// Check for limited time offer
			IapItem itemGroupBonus = null;
			Debug.Log ("IngameStore: UpdateBundles");
			for (int i = 0; i < instance.items.Length; i++) 
			{
				if (instance.items [i].type == IapType.bundle && instance.items[i].state == IapState.available ) 
				{
					var t = instance.items [i].GetTimeLeft (System.DateTime.Now - instance.timeFirstStart);
					if (t > System.TimeSpan.MinValue && t < System.TimeSpan.MaxValue) 
					{
						if (instance.items [i].id.Equals (_sortID)) 
						{
							itemGroupBonus = instance.items [i];
						}
					}
				}
			}
			//-------------
			IngameStoreUI.ClearList ();
			// A fresh purchase takes this branch even when ids are given, and then hands control
			// to IngameStoreUI.OnPurchase instead of setting a selection.
			if (_sortID == null || _freshBought) 
			{
				// display all availalbe items
				List<IapItem> displayAvailableItemsAll = new List<IapItem> ();
				//---------
				// add all available items
				foreach (IapItem item in instance.items) 
				{
					// Skip all non available items
					if (item.state == IapState.hidden)
						continue;
					//---------
					displayAvailableItemsAll.Add (item);
				}
				// sort
				displayAvailableItemsAll.Sort (IapItem.Compare);

				// Offer times are measured from the first-start time, as in CountNewItems, so both
				// agree on which offers are running.
				System.TimeSpan timeNow = System.DateTime.Now - instance.timeFirstStart;

				string giftIdSelect = string.Empty;
				// Entries flagged with a running timer are those whose time left lies strictly
				// between MinValue and MaxValue.
				for (int i = 0; i < displayAvailableItemsAll.Count; i++) 
				{
					if (displayAvailableItemsAll [i].state == IapState.available) 
					{
						var t = displayAvailableItemsAll [i].GetTimeLeft (timeNow);
						IngameStoreUI.AddEntry (displayAvailableItemsAll [i].id,
												displayAvailableItemsAll [i].icon,
												displayAvailableItemsAll [i].title,
												displayAvailableItemsAll [i].amount > 0,
							(t > System.TimeSpan.MinValue && t < System.TimeSpan.MaxValue),
												displayAvailableItemsAll [i].category);
						// Find first non-purchased item
						if (string.IsNullOrEmpty (giftIdSelect) && displayAvailableItemsAll [i].amount <= 0)
							giftIdSelect = displayAvailableItemsAll [i].id;
					}
				}

				// purchased
				for (int i = 0; i < displayAvailableItemsAll.Count; i++) 
				{
					if (displayAvailableItemsAll [i].state == IapState.purchased) 
					{
						IngameStoreUI.AddEntry (displayAvailableItemsAll [i].id, displayAvailableItemsAll [i].icon, displayAvailableItemsAll [i].title, displayAvailableItemsAll [i].amount > 0, false, displayAvailableItemsAll [i].category);
					}
				}

				if (_freshBought) 
				{
					IngameStoreUI.OnPurchase ();
				} 
				else if (string.IsNullOrEmpty (giftIdSelect)) 
				{
					IngameStoreUI.SetSelection (displayAvailableItemsAll [0].id, true);
				} 
				else 
				{
					IngameStoreUI.SetSelection (giftIdSelect, true);
				}
			}
			else
			{
				// display only sorted gifts
				List<IapItem> displayGiftsContent = new List<IapItem>();
				List<IapItem> displayBonusContent = new List<IapItem>();
				List<IapItem> displayOwnContent = new List<IapItem>();
				foreach (IapItem item in instance.items) 
				{
					// remove hidden content
					if (item.state == IapState.hidden || item.hideFromStore)
						continue;
					//---------
					if (item.amount > 0) 
					{
						displayOwnContent.Add(item);
					}
					else if (System.Array.Exists (_sortID, (string s) => s.Equals (item.id))) 
					{
						displayGiftsContent.Add (item);
					}
					else 
					{
						displayBonusContent.Add(item);
					}
				}
				//------
				if (_sortID == null) 
				{
					displayGiftsContent.Sort (IapItem.Compare);
				} 
				else 
				{
					List<IapItem> sortedDisplayGiftsList = new List<IapItem> ();
					foreach (string s in _sortID) 
					{
						// Keeps the caller's order; an id with no visible unowned item adds the
						// null that Find returns.
						sortedDisplayGiftsList.Add (displayGiftsContent.Find (FindById (s)));
					}
					displayGiftsContent = sortedDisplayGiftsList;
				}
				//-----
				displayBonusContent.Sort( IapItem.Compare );
				displayOwnContent.Sort( IapItem.Compare );
				//---------
				System.TimeSpan timeNow = System.DateTime.Now - instance.timeFirstStart;
				for( int i=0; i<displayGiftsContent.Count; i++ )
				{
					var t = displayGiftsContent[i].GetTimeLeft(timeNow);
					IngameStoreUI.AddEntry( displayGiftsContent[i].id, displayGiftsContent[i].icon, displayGiftsContent[i].title, displayGiftsContent[i].amount > 0, (t>System.TimeSpan.MinValue && t<System.TimeSpan.MaxValue), displayGiftsContent[i].category);
				}
				for( int i=0; i<displayBonusContent.Count; i++ )
				{
					var t = displayBonusContent[i].GetTimeLeft(timeNow);
					IngameStoreUI.AddEntry( displayBonusContent[i].id, displayBonusContent[i].icon, displayBonusContent[i].title, displayBonusContent[i].amount > 0, (t>System.TimeSpan.MinValue && t<System.TimeSpan.MaxValue), displayBonusContent[i].category);
				}
				for( int i=0; i<displayOwnContent.Count; i++ )
				{
					IngameStoreUI.AddEntry( displayOwnContent[i].id, displayOwnContent[i].icon, displayOwnContent[i].title, displayOwnContent[i].amount > 0, false, displayOwnContent[i].category  );
				}
				//---------
				if( _freshBought )
					IngameStoreUI.OnPurchase();
				else
					IngameStoreUI.SetSelection( _sortID [0], true );
			}
			return false;
		}

		// Buy with coins
		private bool BuyPerCoins( IapItem _item)
		{
			if( coins < _item.coins )
				return false;
			//---------
			_item.amount = 1;
			if( buyWithCoinsCallback != null )
				buyWithCoinsCallback( _item.id, true );
			// also buy all bundle content
			if( _item.bundleContent != null && _item.bundleContent.Length > 0 )
			{
				for( int o=0; o<_item.bundleContent.Length; o++ )
					SetAmount( _item.bundleContent[o], 1 );
			}
			TrackPurchaseAdjust( _item, true );
			AddCoins( -_item.coins );
			CountNewItems(true);
			// update bundle purchases
			UpdateBundles(_item.id, true);

			NotifyIAPs(false);
			Save();
			busy = false;
			return true;
		}

		/// <summary>
		/// Sets the amount on every item whose id or Google SKU equals _id, not just the first
		/// match.
		/// </summary>
		private void SetAmount( string _id, int _amount )
		{
			for( int i=0; i<items.Length; i++ )
			{
				bool found = _id.Equals(items[i].id);
				if (!found)
					found = _id.Equals (items [i].skuGoogle);
				if (found) 
				{
					items[i].amount = _amount;
				}
			}
		}

		/////////////////////
		// Game Callbacks
		public void OnFadeOut()
		{
		}

		public void OnFadeIn()
		{
			// deactivate animator
			IngameStoreUI.DeactivateAnimator();
		}

		/// <summary>
		/// Refuses a deduction larger than the balance: with 10 coins, -15 gives -10 &gt; -15 and
		/// returns false, while -10 leaves 0. Every accepted change updates the UI and saves.
		/// </summary>
		public static bool AddCoins(int _value)
		{
			if (_value < 0 && -coins > _value)
				return false;
			//-----
			coins += _value;
			if (coins < 0)
				coins = 0;

			IngameStoreUI.UpdateCoins();
			instance.Save ();
			return true;
		}

		/// <summary>
		/// Builds the same state and metadata mapping used in OnInitialized, for the restore path.
		/// </summary>
		public static SkuDetails[] GenerateDetails(UnityEngine.Purchasing.ProductCollection _products)
		{
			SkuDetails[] products = new SkuDetails[_products.all.Length];

			for (int i=0; i<products.Length; i++) 
			{
				IapState s = IapState.undef;
				if (storeController.products.all [i].receipt != null)
					s = IapState.purchased;
				else if (storeController.products.all [i].availableToPurchase)
					s = IapState.available;
				products [i] = new SkuDetails (storeController.products.all [i].definition.id, storeController.products.all [i].metadata.localizedTitle, storeController.products.all [i].metadata.localizedDescription, storeController.products.all [i].metadata.localizedPriceString, storeController.products.all[i].metadata.localizedPrice, s);
			}
			return products;
		}

		private void TrackPurchaseAdjust( IapItem _item, bool _payedWithCoins )
		{
			// Sends the item's coin tracking token or its Google tracking token, depending on how
			// it was paid.
			RenvefenAdjustIo.LogEvent( (_payedWithCoins)?_item.trackingGoogleCoins:_item.trackingGoogle );
		}

		/// <summary>
		/// Gets the special offer time.
		/// </summary>
		public static System.TimeSpan GetSpecialOfferTime()
		{
			// Returns the time left of the first non-hidden item whose timer is running; MinValue
			// means no instance or no running offer.
			if( instance == null )
				return System.TimeSpan.MinValue;
			System.TimeSpan time = System.DateTime.Now - instance.timeFirstStart;
			for( int i=0; i<instance.items.Length; i++ )
			{
				if( instance.items[i].state == IapState.hidden )
					continue;
				System.TimeSpan result = instance.items[i].GetTimeLeft( time );
				if( result > System.TimeSpan.MinValue && result < System.TimeSpan.MaxValue)
					return result;
			}
			return System.TimeSpan.MinValue;
		}

		/// <summary>
		/// MinValue stands for no instance, a hidden item or an unknown id; otherwise the item's
		/// own GetTimeLeft result is returned unchanged.
		/// </summary>
		public static System.TimeSpan GetSpecialOfferTime( string _id )
		{
			if( instance == null )
				return System.TimeSpan.MinValue;

			for( int i=0; i<instance.items.Length; i++ )
			{
				if( !_id.Equals( instance.items[i].id ))
					continue;
				//------------
				if( instance.items[i].state == IapState.hidden )
					return System.TimeSpan.MinValue;
				System.TimeSpan time = System.DateTime.Now - instance.timeFirstStart;
				return instance.items[i].GetTimeLeft( time );
			}
			Debug.LogError( "IngameStore - GetSpecialOfferTime() unknown id: " + _id );
			return System.TimeSpan.MinValue;
		}

		/// <summary>
		/// Copies display data for one id into the ref arguments and returns true; an unknown id
		/// leaves them untouched and returns false.
		/// </summary>
		public static bool GetIapInfos( string _id, ref Sprite _screenshot, ref string _price, ref int _coins, ref string _description, ref System.TimeSpan _time, ref int _amount )
		{
			for( int i=0; i<instance.items.Length; i++ )
			{
				if( !_id.Equals( instance.items[i].id ))
					continue;
				_screenshot = instance.items[i].screenshot;
				_price = instance.items[i].price;
				_coins = instance.items[i].coins;
				_description = instance.items[i].description;
				_amount = instance.items[i].amount;
				_time = GetSpecialOfferTime( _id );
				return true;
			}
			return false;
		}

		public static void StartSpecialOfferTimer()
		{
			// Only the first call starts the timer, so offer durations keep counting from that
			// moment across runs.
			if (instance.timeFirstStart == System.DateTime.MinValue) 
			{
				instance.timeFirstStart = System.DateTime.Now;
				//----------
				PlayerPrefs.SetString( savekeyFirstStart, instance.timeFirstStart.ToString( "yyyy-MM-dd HH:mm:ss" ) );
			}
			instance.CountNewItems(true);
		}

		/// <summary>
		/// Marks an item owned plus items whose id exactly equals each bundle entry, then hides
		/// available bundles with hideIfContentBought that contain it, so their state is set before
		/// CountNewItems runs.
		/// </summary>
		static void SetBought( IapItem _item )
		{
			_item.amount = 1;
			// also buy all bundle content
			if( _item.bundleContent != null && _item.bundleContent.Length > 0 )
			{
				for( int o=0; o<_item.bundleContent.Length; o++ )
				{
					var a = Array.FindAll (instance.items, (x => x.id == _item.bundleContent [o]));
					for (int i = 0; i < a.Length; i++) 
					{
						a [i].amount = 1;
					}
				}
			}
			// Item is a bundle, hide when contained items were purchased
			for( int o=0; o<instance.items.Length; o++ )
			{
				if(instance.items[o].hideIfContentBought && instance.items[o].state == IapState.available && instance.items[o].bundleContent != null && instance.items[o].bundleContent.Length > 0 && instance.items[o].Contains(_item.id) )
				{
					instance.items[o].state = IapState.hidden;
				}				
			}
		}

		public static void StartDiscount( int _days )
		{
			// Stores the end time with the current culture's default format, which
			// GetDiscountAvailableTime reads back with DateTime.Parse.
			System.DateTime dateNow = System.DateTime.Now.AddDays (_days);
			PlayerPrefs.SetString("discountEndTime", dateNow.ToString ());
		}

		public static void ResetDiscount()
		{
			PlayerPrefs.DeleteKey("discountEndTime");
		}

		/// <summary>
		/// Returns DISCOUNT_ENDED once anything is owned or time has run out, otherwise the
		/// remaining time as hours, minutes and seconds, with days folded into hours.
		/// </summary>
		public static string GetDiscountAvailableTime()
		{
			if (IsAnythingPurchased()) 
			{
				PlayerPrefs.SetString ("discountEndTime", DISCOUNT_ENDED);
				return DISCOUNT_ENDED;
			} 
			else 
			{
				string time = PlayerPrefs.GetString("discountEndTime",null);
				if (time == DISCOUNT_ENDED) 
				{
					return DISCOUNT_ENDED;
				} 
				else if (time != string.Empty) 
				{
					var time2 = System.DateTime.Parse (time);
					var diff = (time2 - System.DateTime.Now);
					if ((diff.TotalSeconds >= 0) && (!IsAnythingPurchased ())) 
					{
						// For 1 day, 2 hours, 3 minutes and 4 seconds left this gives 26 hours,
						// shown as "26:03:04".
						int hours = (diff.Hours + diff.Days * 24);
						return hours.ToString("D2") + ":" + diff.Minutes.ToString("D2") + ":" + diff.Seconds.ToString("D2");
					}
					PlayerPrefs.SetString ("discountEndTime", DISCOUNT_ENDED);
					return "-";
				}
			}
			return null;
		}

		public static void EndDiscount()
		{
			PlayerPrefs.SetString ("discountEndTime", DISCOUNT_ENDED);
		}

		public static int GetDiscountDays()
		{
			return instance.discountDays;
		}

		public static bool IsAnythingPurchased()
		{
			bool result = false;
			for( int i=0; i<instance.items.Length; i++ )
			{
				if( instance.items[i].amount > 0 )
				{
					result = true;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// An empty items array counts as everything purchased, since no item fails the check.
		/// </summary>
		public static bool IsEverythingPurchased()
		{
			for( int i=0; i<instance.items.Length; i++ )
			{
				if( instance.items[i].amount <= 0 )
				{
					return false;
				}
			}
			return true;
		}

		// Notify all bought IAPs, or only those not yet notified
		public static void NotifyIAPs( bool _all )
		{
			if( purchaseCallback == null || instance == null )
				return;

			for( int i=0; i<instance.items.Length; i++ )
			{
				if( instance.items[i].notified && !_all )
					continue;
				if( instance.items[i].amount < 1 )
					continue;
				purchaseCallback( instance.items[i].id, false );
				instance.items[i].notified = true;
			}
		}

		// Notify IAPs that have just been bought
		public static void NotifyBoughtIAPs( string _id)
		{
			for( int i=0; i<instance.items.Length; i++ )
			{
				if( instance.items[i].id == _id )
				{
					if( !instance.items[i].notified )
					{
						if( instance.items[i].type == IapType.bundle && instance.items[i].bundleContent != null )
						{
							foreach( string s in instance.items[i].bundleContent )
							{
								purchaseCallback( instance.items[i].id, false );
							}
						}
						purchaseCallback( _id, true );
						instance.items[i].notified = true;
					}
					return;
				}
			}
		}
	}
}
