/*
 * Static front end of the in-game store, backed by one scene instance that Awake registers. Other
 * code calls its static methods to show or close the store, add and clear item tiles, and update
 * coins, badges and the selection panel. SetState runs a three-step state machine (off, start
 * button, store open), mirrors it into Animator bools, reorders the canvas and reports visibility
 * through IngameStore.StoreVisibilityCallback. Selecting a tab stores its category, asks
 * IngameStore to update bundles, and selects the first tile. Most static methods require that
 * Awake has run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System;
using System.Collections;
using System.Collections.Generic;


namespace Store
{
	public class IngameStoreUI : MonoBehaviour
	{

		public enum StoreState {off, start, store}
        public enum OnlineState { undef, offline, busy, online}

        /// <summary>
        /// Written only by SetState here.
        /// </summary>
        public static StoreState state { get; protected set; }
        public static bool visible { get; protected set; }

        public GameObject entryPrefab;
		public IngameStoreEntry specialEntry;

		public float sizeEntries = 190;
        public float busySpeed = 1.2f;

        public bool instantHideStartButton;

        public Text textCoins;
        
		public EventSystem eventSystem;
		public Canvas canvasSetOrder;
		public int canvasOrderFront = 2;
		public int canvasOrderBack;

		public IngameStoreSelection selection;
		public RectTransform panel;

		public GameObject btnStart;
		public GameObject btnClose;
		public GameObject btnRestore;

		public GameObject header;
		public GameObject background;

		public GameObject scroll;
        public float hideDelay = 1;

		public Text textNewItemsNotifier;
		public string offlineString = "---";

        float busyCounter;


        static IngameStoreUI instance;
        static int busyIndex;
		/// <summary>
		/// Busy animation frames indexed by busyIndex. Update advances busyCounter by busySpeed per
		/// second and wraps it at the array length, so with busySpeed 1.2 a full cycle takes about
		/// 3.3 seconds.
		/// </summary>
		static string[] busyStrings = { string.Empty, ".", "..", "..." };
		List<IngameStoreEntry> listEntries;

		static Animator animator;
        static int m_ActiveTab = 0;

        RectTransform m_TabActiveButton;
        public float m_TabYPosition;
        public float m_TabActiveYPosition;
        public GameObject m_TabStart;
        public Text[] m_TabTextFields;

        void Awake()
		{
			instance = this;
			listEntries = new List<IngameStoreEntry>();
			// Called after instance is set, because SetNumNewItems returns early when there is no
			// instance.
			SetNumNewItems(0);
			animator = GetComponent<Animator>();

			// The prefab stays in the scene as an inactive template, and AddEntry activates each
			// clone.
			instance.entryPrefab.SetActive(false);

            if (instance.textCoins != null)
            {
                instance.textCoins.text = IngameStore.coins.ToString();
            }
        }

		void Start()
		{
			btnRestore.SetActive(false);
		}

        bool m_TabBestFitFontSet = false;
        void Update()
        {
            if (IngameStore.busy)
            {
                instance.busyCounter += instance.busySpeed * Time.deltaTime;
                if (instance.busyCounter >= busyStrings.Length)
                {
                    instance.busyCounter = 0;
                }
                busyIndex = (int)instance.busyCounter;
            }

            if(state == StoreState.store)
            {
                SetTabFontSize();
            }
        }
        

		public void OnClick(GameObject _obj)
        {
            if (_obj == null)
            {
                Debug.LogError("IngameStoreUI: OnClick(null)");
                return;
            }
            // While FocusManager is locked, clicks are ignored unless the store is already open.
            if (FocusManager.locked && state != IngameStoreUI.StoreState.store)
			{
				Debug.Log("IngameStoreUI: OnClick, but FocusManager is locked!");
				return;
			}

			// Buy buttons are recognised by their component and take priority over the named
			// buttons.
			IngameStoreButton buyButton = _obj.GetComponent<IngameStoreButton>();
			if (buyButton != null)
			{	
				IngameStore.OnBuy(buyButton.id, buyButton.coinButton);
				return;
			}

			if (_obj == btnStart)
			{
				Show();
			}
			else if (_obj == btnClose)
			{
				Close();
			}
			else if (_obj == btnRestore)
			{
                IngameStore.Restore();
			}
		}

		public void OnClose()
		{
			Close();
		}

        public void OnTabSelect(GameObject _obj)
        {
            int category = _obj.GetComponent<StoreTabCategory>().m_Category;

            Vector2 pos;

                
            // The previously raised tab is moved back to the normal height before the new one is
            // raised.
            if (m_TabActiveButton!=null)
            {
                pos = m_TabActiveButton.anchoredPosition;
                pos.y = m_TabYPosition;
                m_TabActiveButton.anchoredPosition = pos;
            }

            m_TabActiveButton = _obj.GetComponent<RectTransform>();

            pos = m_TabActiveButton.anchoredPosition;
            pos.y = m_TabActiveYPosition;
            m_TabActiveButton.anchoredPosition = pos;

            m_ActiveTab = category;
            IngameStore.UpdateBundles(string.Empty, false);

            // Needs at least one tile after the update; the first tile of the tab becomes the
            // selection.
            listEntries[0].OnClick();
        }

        public void OnTabSelect(int _category)
        {
            StoreTabCategory[] tabs = GetComponentsInChildren<StoreTabCategory>(true);


            foreach (StoreTabCategory cat in tabs)
            {
                if(cat.m_Category == _category)
                {
                    OnTabSelect(cat.gameObject);
                    break;
                }
            }
        }

        void SetTabFontSize()
        {
        }

        public static IngameStoreEntry AddEntry(string _id, Sprite _sprite, string _title, bool _bought, bool _timer, int _category)
		{        
            // A negative active tab accepts every category; otherwise tiles of other categories
            // are skipped and null is returned.
            if (m_ActiveTab >= 0 && _category != m_ActiveTab)
            {
                return null;
            }

            if (instance.entryPrefab == null)
			{
				Debug.LogError("IngameStore AddEntry: prefab allready deleted");
				return null;
			}

			GameObject gob = GameObject.Instantiate(instance.entryPrefab);
			gob.SetActive (true);

			gob.transform.SetParent(instance.panel, false);

			IngameStoreEntry entry = gob.GetComponent<IngameStoreEntry>();

			entry.Init(_id, _sprite, _title, _bought, _timer, _category);
			
			Debug.Log("IngameStore AddEntry: "+_id+" "+_title);
			instance.listEntries.Add(entry);

			//resize panel
            GridLayoutGroup gl = instance.panel.GetComponent<GridLayoutGroup>();
            if (gl != null)
            {
                Vector2 sizeBefore = instance.panel.sizeDelta;

                // The panel is widened to fit all tiles in one row: a cell width of 180, spacing
                // of 10, left padding of 20 and three tiles give 590.
                instance.panel.sizeDelta = new Vector2((gl.cellSize.x+ gl.spacing.x) * instance.listEntries.Count + gl.padding.left, sizeBefore.y);
            }
            return entry;
		}

		public static void ClearList()
		{
			Debug.Log("IngameStore: ClearList");
			
			instance.specialEntry.gameObject.SetActive(false);

			for (int i=0;i<instance.listEntries.Count;i++){
				GameObject.Destroy(instance.listEntries[i].gameObject);
			}
			// A fresh list replaces the old one after every tile object is destroyed; the special
			// entry is only hidden.
			instance.listEntries = new List<IngameStoreEntry>();
			
		}

		public static void RemoveEntry(string _id)
		{
			for (int i=0;i<instance.listEntries.Count;i++)
            {
				// Removes just the first tile with this id from the list; its GameObject is not
				// destroyed here.
				if(instance.listEntries[i].id.Equals(_id))
                {
					instance.listEntries.RemoveAt(i);
					return;

				}
			}
		}

		public static string GetBusyString(){
			// busyIndex only advances in Update while IngameStore.busy is set, so the frame holds
			// still otherwise.
			return busyStrings[busyIndex];
		}
		public static string GetOfflineString(){
			return instance.offlineString;
		}

		public static void SetNumNewItems(int _num)
		{
            if (instance == null) return;

            if (instance.textNewItemsNotifier == null)
			{
				Debug.LogError("IngameStore - SetNumNewItems: no textNewItemsNotifier found!");
				return;
			}

			// The text's parent acts as the badge and is hidden when the count is zero or less.
			instance.textNewItemsNotifier.transform.parent.gameObject.SetActive(_num > 0);
			instance.textNewItemsNotifier.text = _num.ToString();
		}

		public static void Show()
		{            
		    instance.OnTabSelect(instance.m_TabStart);
            SetState(StoreState.store, true);
			FlurryHandler.LogEvent("ShopButton");

		}

        public static void Show(string item)
        {
            string[] arr = { item };
            Show(arr);
        }

        public static void Show(string[] _items)
        {
            // Only the first id is used; its category becomes the active tab before bundles are
            // updated.
            IapItem item = IngameStore.GetItem(_items[0]); 
            if (item != null)
            {
                m_ActiveTab = item.category;
            }

            IngameStore.UpdateBundles(string.Empty, false);
            SetState(StoreState.store, false);

            // These checks only log, and the store opens regardless.
            if (IngameStore.busy)
			{
				Debug.Log ("IngameStore: Show (but busy)");
			}
			else if(!OnlineTester.online)
			{
				Debug.Log ("IngameStore: Show (but not online)");
			}else if(!IngameStore.initialized)
            {
                Debug.Log("IngameStore: Show (but not initialized)");
            }

            ScrollRect sr = instance.scroll.GetComponent<ScrollRect>();

            float step = sr.content.offsetMax.x / instance.listEntries.Count;

            
            for (int i = 0; i < instance.listEntries.Count; i++)
			{
                IngameStoreEntry entry = instance.listEntries[i];

                if (entry.id == _items[0])
                {
                    // Dividing step*i by the content offset reduces to i over the tile count: the
                    // third of five tiles gives 0.4, and the result is clamped to at most 1.
                    float frac = (step * i)/sr.content.offsetMax.x;
                    if (frac > 1) frac = 1;
                    sr.horizontalNormalizedPosition = frac;
                    break;
                }
			}

            // Tab selection picks the first tile, so the requested item is selected afterwards to
            // override it.
            instance.OnTabSelect(m_ActiveTab);
            SetSelection(_items[0], true);

        }

        public static void ShowStartButton(bool _show)
        {
            // The start button is never shown once everything is purchased.
            if (_show && IngameStore.IsEverythingPurchased())
            {
                _show = !_show;
            }
            SetState((_show) ? StoreState.start : StoreState.off, false);
        }

		public static void Close()
		{
			// Closing returns to the start-button state if the animator still has that flag set,
			// and otherwise turns the store off.
			if (animator.GetBool("start"))
			{
				SetState(StoreState.start, false);
			}
			else
			{
				SetState(StoreState.off, false);
			}

			SetNumNewItems(0);

		}

		protected static void SetState(StoreState _state, bool _activateHeader)
		{
            if (instance == null) return;

            //Reorder canvases so that header always stay at top
            if (instance.canvasSetOrder != null)
			{
                // The sort order is applied before the unchanged-state check, so it is updated
                // even when the state stays the same.
                instance.canvasSetOrder.sortingOrder = (_state == StoreState.store) ? instance.canvasOrderFront : instance.canvasOrderBack;
			}

			Debug.Log("IngameStore: state from "+state.ToString()+" to "+_state.ToString());
			if(state == _state)
			{
				return;
			}

			if( _activateHeader)
			{				
				instance.specialEntry.gameObject.SetActive(false);
			}
			
			if(_state == StoreState.start)
			{
				animator.SetBool("start",true);
			}else if(_state == StoreState.off)
			{
				animator.SetBool("start",false);
			}

			//hide the background (for the animation)
			animator.SetBool("store",_state == StoreState.store);
			
			// Opening reports visible immediately. Leaving the store reports hidden only after
			// hideDelay, through the coroutine, so a quick reopen reports nothing.
			if(_state == StoreState.store && IngameStore.StoreVisibilityCallback!=null){
				IngameStore.StoreVisibilityCallback.Invoke(true);
				visible = true;
			}else if(state == StoreState.store && IngameStore.StoreVisibilityCallback!=null)
            {
				instance.StartCoroutine(instance.StartVisibilityCallbackTimer());
			}

			// Assigned last because the branch above compares the old state with the new one.
			state = _state;
		}

		public IEnumerator StartVisibilityCallbackTimer()
        {
			yield return new WaitForSeconds(hideDelay);
			// Reopened meanwhile: the store is shown again and nothing is reported.
			if (state == StoreState.store)
			{
				yield break;
			}
			Debug.Log("StartVisibilityCallbackTimer done");
			IngameStore.StoreVisibilityCallback.Invoke(false);
			visible = false;
		}

		public static void DeactivateAnimator()
        {
		}

		public static void LockStartButton(bool _lock)
		{
			Button button = instance.btnStart.GetComponent<Button>();

			if (button != null)
			{
				button.interactable = !_lock;
			}
		}

        public static void UpdateCoins()
        {
            if (instance != null && instance.textCoins != null)
            {
                instance.textCoins.text = IngameStore.coins.ToString();
            }
        }

        //******************************************************************
        //Adjust the selection window
        public static void SetSelection(string _id, bool _selectButton)
		{
			if(string.IsNullOrEmpty(_id)){
				Debug.LogError("IngameStoreUI SetSelection unknown");
				return;
			}

            if (!IngameStore.busy)
            {
                // The detail panel is left unchanged while a transaction is busy, but tile
                // highlighting below still happens.
                instance.selection.SetData(_id);
            }

			if(_selectButton){
				for (int i=0;i<instance.listEntries.Count;i++)
                {
					if(instance.listEntries[i].id.Equals(_id))
                    {
						instance.listEntries[i].Select();
						return;
					}
				}
			}
		}

        public static void OnPurchase()
        {
            instance.selection.OnPurchase();
        }


        IEnumerator SelectButtonLater(Button _button)
        {
            yield return new WaitForSeconds(1);
            // Clearing first makes the second call take effect even if the button is already
            // selected.
            eventSystem.SetSelectedGameObject(null);
            eventSystem.SetSelectedGameObject(_button.gameObject);
        }



        public static void SetScrollOffset(float _offset)
        {
            GridLayoutGroup gl = instance.panel.GetComponent<GridLayoutGroup>();
            if (gl == null)
            {
                Debug.LogError("SetScrollOffset - GridLayoutGroup not found");
                return;
            }
            // Only the left padding changes; an offset of 50.6 becomes round(48.6) = 49.
            gl.padding = new RectOffset(Mathf.RoundToInt(_offset-2), gl.padding.right, gl.padding.top, gl.padding.bottom);
        }


    }
}
