/*
 * Buy button that sets its own label and interactivity every frame from the store's busy flag,
 * online status and coin balance. SetData first gives it an item id, price text and coin cost.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Store
{
    public class IngameStoreButton : MonoBehaviour
    {

        public Text text;
        public Button button;
        public bool coinButton;
        [HideInInspector]
        public string id;

        string price;
        int coins;

        void Awake()
        {
        }
        void OnDestroy()
        {

        }

        void Update()
        {

            // Checks run in priority order: busy beats offline. Coin buttons stay usable offline
            // and are enabled only while the balance covers the cost.
            if(IngameStore.busy)
            {
                button.interactable = false;
                text.text = IngameStoreUI.GetBusyString();
            }
            else 
            if (!OnlineTester.online && !coinButton)
            {
                button.interactable = false;
                text.text = IngameStoreUI.GetOfflineString();
            }
            else if(coinButton)
            {
                button.interactable = IngameStore.coins >= coins;
                text.text = price;
            }
            else
            {
                button.interactable = true;
                text.text = price;
            }

        }

        public void SetData(string _id, string _price, int _coins)
        {
            id = _id;
            coins = _coins;
            price = coinButton ? _coins.ToString() : _price;
            text.text = price;

            // A coin button whose cost is zero hides itself.
            gameObject.SetActive(!coinButton || coins>0);
        }

    }
}
