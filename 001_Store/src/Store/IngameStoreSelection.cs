/*
 * Detail panel for the chosen store item. SetData pulls the item's icon, title, price, coin cost,
 * offer time and bought count from IngameStore. It then sizes the panel and screenshot and decides
 * which buy button is visible. Update refreshes the offer countdown once per second, and
 * OnPurchase switches the panel to its bought look once the store reports the purchase.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Store
{
	public class IngameStoreSelection : MonoBehaviour
	{

		//Wir brauchen die RectTransform-Masks.
		public RectTransform transformMask;

		//Bild und Texte
		public Image screenshot;
		public GameObject bought;

		public GameObject countdown;
		public Text textCountdown;
		public Text textStandard;
		public Text textWithCountdown;

		//Den Buy-Button
		public Text textBtnBuy;
		public IngameStoreButton btnBuy;

		public Text textBtnBuyCoins;
		public IngameStoreButton btnBuyCoins;

		string id;
		float border = -1;
		float counter;

		//******************************************************************************
		//******************************************************************

		public void SetData(string _id)
		{
			Sprite icon = null;
			string title = string.Empty;
			string price = string.Empty;
			int coins = 0;
			TimeSpan timeLeft = TimeSpan.MinValue;

            int bought = 0;

			bool ok = IngameStore.GetIapInfos(_id, ref icon, ref price, ref coins, ref title, ref timeLeft, ref bought);
			if (!ok)
			{
				Debug.LogError("InagmeStore id not found: "+_id);
				return;
			}

			id = _id;

			RectTransform rt = (RectTransform)transform; //SheetRect
			// The first left offset is remembered as the base margin, so later calls scale the
			// original value rather than an already scaled one.
			if (border < 0)
			{
				border = rt.offsetMin.x;
			}
			// The margin grows with screen aspect: at 1920x1080 the ratio is about 1.33, which
			// exceeds 1 and becomes about 1.67 after the extra factor.
			float pixelAspect = Screen.width/(Screen.height*1.3334f); 
			if(pixelAspect>1)
			{
				pixelAspect*=1.25f;
			}
			rt.offsetMin = new Vector2(border*pixelAspect,rt.offsetMin.y);
			rt.offsetMax = new Vector2(-border*pixelAspect,rt.offsetMax.y);
			IngameStoreUI.SetScrollOffset(border*pixelAspect);

			Vector2 size = new Vector2(Mathf.Abs(transformMask.rect.width), Mathf.Abs(transformMask.rect.height));

			screenshot.sprite = icon;
			// The screenshot is made square using the larger side of the mask.
			if (size.x > size.y)
			{
                screenshot.rectTransform.sizeDelta = new Vector2(size.x, size.x);
			}
			else
			{
                screenshot.rectTransform.sizeDelta = new Vector2(size.y, size.y);
			}

			counter = 0;

			if(timeLeft!=TimeSpan.MinValue && timeLeft!=TimeSpan.MaxValue){
				textStandard.gameObject.SetActive(false);
				textWithCountdown.gameObject.SetActive(true);


                textStandard.text=title;
                textWithCountdown.text = title;

				// Hours come from TotalHours so they can exceed 23: 26 hours, 5 minutes and 9
				// seconds shows as "26:05:09".
				textCountdown.text=Mathf.FloorToInt((float)timeLeft.TotalHours).ToString("D2")+":"+timeLeft.Minutes.ToString("D2")+":"+timeLeft.Seconds.ToString("D2");
				countdown.SetActive(true);
			}else{

                textStandard.gameObject.SetActive(true);
                textStandard.text = title;
                textWithCountdown.text = title;
                textWithCountdown.gameObject.SetActive(false);
				countdown.SetActive(false);
			}
            



			btnBuy.SetData(_id, price, coins);
			btnBuyCoins.SetData(_id, price, coins);

            // Exactly one buy button shows for an unbought item: the coin button when it has a
            // coin cost, and the money button otherwise. Bought items show only the bought marker.
            btnBuyCoins.gameObject.SetActive(coins>0 && bought <= 0);
            btnBuy.gameObject.SetActive(bought <= 0 && coins==0);
            this.bought.gameObject.SetActive(bought >0);

			
		}



		void Update()
		{
			if(string.IsNullOrEmpty(id)){
				return;
			}

			counter+=Time.deltaTime;

			if(counter<1){
				return;
			}
			// Subtracting one keeps the leftover fraction, so refreshes stay on a one-second
			// rhythm.
			counter-=1;


			TimeSpan timeLeft = IngameStore.GetSpecialOfferTime(id);
			if(timeLeft!=TimeSpan.MinValue && timeLeft!=TimeSpan.MaxValue){
				textCountdown.text=Mathf.FloorToInt((float)timeLeft.TotalHours).ToString("D2")+":"+timeLeft.Minutes.ToString("D2")+":"+timeLeft.Seconds.ToString("D2");
			}

		}

		public void OnBuy(bool _coins)
		{
			IngameStore.OnBuy(id,_coins);
		}

		public void OnPurchase()
		{
            if (IngameStore.IsPurchased(id))
            {
                textStandard.gameObject.SetActive(true);                
                textWithCountdown.gameObject.SetActive(false);
                countdown.SetActive(false);
                btnBuy.gameObject.SetActive(false);
                btnBuyCoins.gameObject.SetActive(false);
                bought.gameObject.SetActive(true);

            }
		}
	}
}
