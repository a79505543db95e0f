/*
 * Runs the saddle house screen, where the current horse is shown with decoration items that can be
 * browsed per tab, bought and equipped. Start opens the PimpMyHorse popup and maps the horse's
 * equipped item ids to indices in the deco list. It then spawns a display horse plus a separate
 * model holding every item mesh, and opens the Fun tab. equippedIndices, activeTab and activeItem
 * are the shared state: arrows and swipes move activeItem through the active tab's items,
 * ShowItems toggles meshes to preview it, and Save writes owned choices back to the horse as ids.
 * The static UpdateItems and SyncAnis show a horse's equipped items on an item model and keep the
 * model's idle animation in step with the horse.
 */
using System.Collections.Generic;
using UnityEngine;

public class SaddleHouse : HouseInside
{
	/// <summary>
	/// Clip played on the horse and read back on the item model; both Animation components must
	/// have it.
	/// </summary>
	private static string animName = "idle";
	public CameraTarget[] cameraTargets;
	public Transform horseContainer;
	public Texture2D m_EquipButtonActive;
	public Texture2D m_EquipButtonSelected;
	public Texture2D m_EquipButtonDisabled;
	public Texture2D m_EquipButtonInapp;
	public Texture2D m_EquipButtonInappPressed;
	public Texture2D m_EquipButtonBuyHorseshoe;
	public Texture2D m_EquipButtonBuyHorseshoePressed;
	public Texture2D m_EquipButtonDisabledHorseshoe;
	/// <summary>
	/// Static copy of DecoManager's list, also used by the static UpdateItems; equippedIndices and
	/// activeItem index into it.
	/// </summary>
	private static DecoItem[] decoItems;
	/// <summary>
	/// One slot per tab, indexed by DecoTab, holding the decoItems index of the equipped item, or
	/// -1 for none.
	/// </summary>
	private int[] equippedIndices;
	private int activeTab;
	private int activeItem;
	private GameObject pimpModel;
	private Animation horseAnim;
	private UIButton arrowPrev;
	private UIButton arrowNext;
	private UIButton m_EquipButton;
	private UITextField m_EquipPriceTag;
	private Popup p;
	/// <summary>
	/// True while the in-app store opened by OnEquip is showing, so OnBack returns to the screen
	/// instead of leaving it.
	/// </summary>
	private bool m_StoreOpen;

	protected override void Start()
	{
		base.Start();
		FlurryHandler.LogEvent("enter_saddlehouse");
		SupersonicWrapper.LoadInterstitials(false);
		Debug.Log("purchased items: " + BrinozaUtils.IntArrayToString(Game.GetSaveData().purchasedDecoIds));
		Horse horse = HorseManager.GetHorse();
		Game.Save();
		MenuController menuController = Game.GetMenuController();
		menuController.ShowPopup(PopupType.PimpMyHorse, PopupBehavior.ReopenIfAlreadyPresent);
		p = menuController.GetPopup();
		arrowPrev = p.transform.Find("button_prevItem").GetComponent<UIButton>();
		arrowNext = p.transform.Find("button_nextItem").GetComponent<UIButton>();
		m_EquipButton = p.transform.Find("button_equip").GetComponent<UIButton>();
		m_EquipPriceTag = m_EquipButton.gameObject.transform.Find("button_equip_price").GetComponent<UITextField>();
		// Five slots match the five tabs looped in SetTabsButtonState, and all start as -1,
		// meaning nothing is equipped.
		equippedIndices = new int[5];
		for (int i = 0; i < equippedIndices.Length; i++)
		{
			equippedIndices[i] = -1;
		}
		FindDecoItems();
		Debug.Log("loading horse item ids: " + BrinozaUtils.IntArrayToString(horse.equippedItems));
		for (int j = 0; j < horse.equippedItems.Length; j++)
		{
			int itemId = horse.equippedItems[j];
			for (int k = 0; k < decoItems.Length; k++)
			{
				// equippedItems is stored by tab position, so an id counts only when its item's
				// tab equals the slot index. Ids with no match leave the slot at -1.
				if (decoItems[k].id == itemId && (int)decoItems[k].tab == j)
				{
					equippedIndices[(int)decoItems[k].tab] = k;
					break;
				}
			}
		}
		CreateHorse();
		HorsePrefab currentHorseModel = HorseManager.GetCurrentHorseModel();
		pimpModel = UnityEngine.Object.Instantiate(currentHorseModel.pimpItemsPrefab);
		pimpModel.transform.parent = horseContainer;
		// The item model copies the horse's scale and position so its meshes sit on the horse.
		pimpModel.transform.localScale = horseAnim.transform.localScale;
		HideAllModels(pimpModel.transform);
		pimpModel.transform.localPosition = Vector3.zero;
		horseAnim.transform.position = pimpModel.transform.position;
		SetTabsButtonState();
		// Opens on the Fun tab; SetTab also sets the item, arrows and camera, so it must run after
		// pimpModel and horseAnim exist.
		SetTab((int)DecoTab.Fun);
		UpdateItems(pimpModel.transform, false, horseAnim);
		ShowEquipButton();
		m_StoreOpen = false;
	}

	private void Update()
	{
		// Each frame copies the horse's idle clip time onto the item model so the meshes follow
		// the animation.
		SyncAnis(pimpModel.transform, horseAnim);
	}

	public override void OnBack()
	{
		if (m_StoreOpen)
		{
			m_StoreOpen = false;
			DecoItem deco = decoItems[activeItem];
			// On returning from the store, an item bought there is owned now and is equipped and
			// saved at once.
			if (DecoManager.OwnsDeco(deco))
			{
				Save();
			}
			ShowEquipButton();
		}
		else
		{
			Game.GetSaveData().highestKnownDecoId = DecoManager.GetMaxDecoId();
			Game.Save();
			SupersonicWrapper.ShowInterstitials();
			Game.ShowFarmOverview();
		}
	}

	private UIButton GetTabButton(int _tab)
	{
		// A tab button is found by its listener's callback name and its int data, which must equal
		// the tab index. If none matches, an error is logged and null is returned.
		EventListener[] listeners = p.GetComponentsInChildren<EventListener>();
		foreach (EventListener eventListener in listeners)
		{
			if (eventListener.userData.intData == _tab && eventListener.callback == "OnSelectType")
			{
				return eventListener.GetComponent<UIButton>();
			}
		}
		Debug.LogError("tab button not found: " + (DecoTab)_tab);
		return null;
	}

	private void SetTabsButtonState()
	{
		int numTabs = 5;
		for (int i = 0; i < numTabs; i++)
		{
			UIButton tabButton = GetTabButton(i);
			tabButton.SetState(ButtonState.Idle);
		}
	}

	private static void FindDecoItems()
	{
		// Rebuilds decoItems as a new array holding DecoManager's items in the same order.
		decoItems = DecoManager.decoItems;
		List<DecoItem> list = new List<DecoItem>();
		for (int i = 0; i < decoItems.Length; i++)
		{
			list.Add(decoItems[i]);
		}
		decoItems = list.ToArray();
	}

	private void CreateHorse()
	{
		HorsePrefab currentHorseModel = HorseManager.GetCurrentHorseModel();
		if (currentHorseModel == null)
		{
			Debug.LogError("no horse prefab found!");
		}
		HorsePrefab horseInstance = UnityEngine.Object.Instantiate(currentHorseModel);
		horseInstance.transform.parent = horseContainer;
		horseInstance.transform.localPosition = Vector3.zero;
		horseAnim = horseInstance.horseRide.GetComponent<Animation>();
		horseAnim.Play(animName);
		// The display horse keeps only its riding rig: its hide objects, stable model and ghost
		// horse are destroyed.
		for (int i = 0; i < horseInstance.hideObjects.Length; i++)
		{
			UnityEngine.Object.Destroy(horseInstance.hideObjects[i].gameObject);
		}
		UnityEngine.Object.Destroy(horseInstance.horseStable.gameObject);
		UnityEngine.Object.Destroy(horseInstance.ghostHorse.gameObject);
	}

	public void OnSelectType(EventInfo _info)
	{
		SetTab(_info.userData.intData);
	}

	private void SetTab(int _tab)
	{
		// The old tab is deselected before activeTab changes. On the first call activeTab still
		// holds its default of 0.
		SetTabSelected(activeTab, false);
		activeTab = _tab;
		// Starts on the equipped item of the tab, or the tab's first item when it has none;
		// ChangeIndex(0) then refreshes the view without moving.
		activeItem = (equippedIndices[activeTab] >= 0) ? equippedIndices[activeTab] : GetSmallestIndex((DecoTab)activeTab);
		ChangeIndex(0);
		CameraControl.GetInstance().UseTempTargetNow();
		CameraControl.GetInstance().SetTarget(cameraTargets[activeTab].gameObject);
		Debug.Log("selected item type: " + (DecoTab)activeTab);
		SetTabSelected(_tab, true);
	}

	private void SetTabSelected(int _tab, bool _selected)
	{
		UIButton tabButton = GetTabButton(_tab);
		tabButton.SetSelected(_selected);
	}

	private void ChangeIndex(int _offset)
	{
		// With a nonzero offset, walks from activeItem plus the offset in that direction to the
		// next item of the active tab. For example, with tabs [A, B, A] and activeItem 0 on tab A,
		// offset 1 checks index 1 (B) and then stops at 2 (A). With no match activeItem is
		// unchanged, and offset 0 skips the loop.
		for (int i = Mathf.Max(0, activeItem + _offset); i >= 0 && i < decoItems.Length && _offset != 0; i += _offset)
		{
			if ((int)decoItems[i].tab == activeTab)
			{
				activeItem = i;
				DecoItem deco = decoItems[activeItem];
				// Browsing onto an owned item equips and saves it at once; unowned items are only
				// previewed.
				if (DecoManager.OwnsDeco(deco))
				{
					Save();
				}
				break;
			}
		}
		int newIndex = activeItem;
		Debug.Log("changed index: " + newIndex);
		ShowItems();
		Debug.Log("newIndex:" + newIndex + " highest:" + GetHighestIndex((DecoTab)activeTab) + " lowest:" + GetSmallestIndex((DecoTab)activeTab));
		// An arrow shows only when another item of this tab lies beyond the current index in that
		// direction.
		bool hasNext = newIndex < GetHighestIndex((DecoTab)activeTab);
		bool hasPrev = newIndex > GetSmallestIndex((DecoTab)activeTab);
		arrowNext.gameObject.SetActive(hasNext);
		arrowPrev.gameObject.SetActive(hasPrev);
		ShowEquipButton();
	}

	private void ShowItems()
	{
		// All meshes are hidden first. Each tab then shows its equipped item, except the active
		// tab, which shows the previewed activeItem.
		HideAllModels(pimpModel.transform);
		FindDecoItems();
		int[] ids = new int[equippedIndices.Length];
		for (int i = 0; i < equippedIndices.Length; i++)
		{
			if (i != activeTab)
			{
				int equippedIndex = equippedIndices[i];
				ids[i] = ((equippedIndex == -1) ? (-1) : decoItems[equippedIndex].id);
			}
			else
			{
				ids[i] = ((activeItem == -1) ? (-1) : decoItems[activeItem].id);
			}
		}
		for (int j = 0; j < ids.Length; j++)
		{
			int id = ids[j];
			// Items are matched by id, and the first item with that id is shown.
			for (int k = 0; k < decoItems.Length; k++)
			{
				if (decoItems[k].id == id)
				{
					ShowModel(pimpModel.transform, decoItems[k].modelNameSaddleHouse);
					break;
				}
			}
		}
		SyncAnis(pimpModel.transform, horseAnim);
	}

	private void ShowEquipButton()
	{
		DecoItem deco = decoItems[activeItem];
		// Owned items hide both the button and the price. The selected textures mark the item
		// already equipped in this tab.
		if (DecoManager.OwnsDeco(deco))
		{
			m_EquipButton.gameObject.SetActive(false);
			m_EquipPriceTag.gameObject.SetActive(false);
			m_EquipButton.SetState(ButtonState.Idle);
			if (activeItem == equippedIndices[activeTab])
			{
				m_EquipButton.SetTextures(m_EquipButtonSelected, m_EquipButtonSelected, m_EquipButtonSelected, m_EquipButtonDisabled);
			}
			else
			{
				m_EquipButton.SetTextures(m_EquipButtonActive, m_EquipButtonSelected, m_EquipButtonSelected, m_EquipButtonDisabled);
			}
		}
		else
		{
			m_EquipButton.gameObject.SetActive(true);
			// Unowned in-app items show their texture without a price; other items show the price
			// with a buy texture or a greyed one.
			if (DecoManager.IsDecoInAppPurchase(deco))
			{
				m_EquipPriceTag.gameObject.SetActive(false);
				m_EquipButton.SetTextures(m_EquipButtonInapp, m_EquipButtonInappPressed, m_EquipButtonInappPressed, m_EquipButtonInapp);
			}
			else
			{
				m_EquipPriceTag.gameObject.SetActive(true);
				m_EquipPriceTag.SetText(deco.price.ToString());
				// A price equal to the money counts as affordable; for example, a price of 50 with
				// 50 money shows the buy texture.
				if (deco.price <= Game.GetSaveData().GetMoney())
				{
					m_EquipButton.SetTextures(m_EquipButtonBuyHorseshoe, m_EquipButtonBuyHorseshoePressed, m_EquipButtonBuyHorseshoePressed, m_EquipButtonBuyHorseshoe);
				}
				else
				{
					m_EquipButton.SetTextures(m_EquipButtonDisabledHorseshoe, m_EquipButtonDisabledHorseshoe, m_EquipButtonDisabledHorseshoe, m_EquipButtonDisabledHorseshoe);
				}
			}
		}
	}

	private int GetHighestIndex(DecoTab _type)
	{
		for (int i = decoItems.Length - 1; i >= 0; i--)
		{
			if (_type == decoItems[i].tab)
			{
				return i;
			}
		}
		return -1;
	}

	private int GetSmallestIndex(DecoTab _type)
	{
		for (int i = 0; i < decoItems.Length; i++)
		{
			if (_type == decoItems[i].tab)
			{
				return i;
			}
		}
		// A tab with no items falls back to the last index, or 0 for an empty list, while
		// GetHighestIndex returns -1 for it. ChangeIndex then shows neither arrow.
		return Mathf.Max(0, decoItems.Length - 1);
	}

	private void Save()
	{
		// Commits activeItem as the active tab's equipped item, then converts every slot to an
		// item id (-1 when empty) on the horse and writes the save.
		equippedIndices[activeTab] = activeItem;
		Horse horse = HorseManager.GetHorse();
		int[] itemIds = new int[equippedIndices.Length];
		for (int i = 0; i < equippedIndices.Length; i++)
		{
			int equippedIndex = equippedIndices[i];
			itemIds[i] = ((equippedIndex == -1) ? (-1) : decoItems[equippedIndex].id);
		}
		horse.equippedItems = itemIds;
		Game.Save();
	}

	private int GetNumItems(int _tab)
	{
		int count = 0;
		for (int i = 0; i < decoItems.Length; i++)
		{
			if ((int)decoItems[i].tab == _tab)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Works only from the horse's saved ids, with no instance state. It picks the riding or saddle
	/// house model name by _levelIsRiding.
	/// </summary>
	public static void UpdateItems(Transform _model, bool _levelIsRiding, Animation _horseAnimation)
	{
		HideAllModels(_model);
		FindDecoItems();
		Horse horse = HorseManager.GetHorse();
		for (int i = 0; i < horse.equippedItems.Length; i++)
		{
			int itemId = horse.equippedItems[i];
			for (int j = 0; j < decoItems.Length; j++)
			{
				if (decoItems[j].id == itemId)
				{
					string modelName = (!_levelIsRiding) ? decoItems[j].modelNameSaddleHouse : decoItems[j].modelNameRiding;
					ShowModel(_model, modelName);
					break;
				}
			}
		}
		SyncAnis(_model, _horseAnimation);
	}

	public static void SyncAnis(Transform _model, Animation _horseAnimation)
	{
		AnimationState horseState = _horseAnimation[animName];
		AnimationState modelState = _model.GetComponent<Animation>()[animName];
		// Only the clip time is copied, so both animations stay at the same point of the idle
		// clip.
		modelState.time = horseState.time;
	}

	private static void ShowModel(Transform _model, string _childName)
	{
		Debug.Log("show model: " + _childName);
		// A child name that isn't found is ignored. A child without a SkinnedMeshRenderer is still
		// shown but logged as an error.
		Transform child = _model.Find(_childName);
		if (child != null)
		{
			child.gameObject.SetActive(true);
			SkinnedMeshRenderer skinnedMesh = child.GetComponentInChildren<SkinnedMeshRenderer>();
			if (skinnedMesh != null)
			{
				skinnedMesh.useLightProbes = true;
			}
			else
			{
				Debug.LogError("horse pimp model is not skinned: " + child);
			}
		}
	}

	private static void HideAllModels(Transform _model)
	{
		// Deactivates the whole hierarchy, then reactivates only the root, so every item child
		// ends up hidden while the model itself stays active.
		BrinozaUtils.SetActiveRecursively(_model.gameObject, false);
		_model.gameObject.SetActive(true);
	}

	public void OnNext(EventInfo _info)
	{
		ChangeIndex(1);
	}

	public void OnPrev(EventInfo _info)
	{
		ChangeIndex(-1);
	}

	public void OnEquip()
	{
		// Owned items are equipped and saved, and in-app items open the store on a topic matching
		// their unlock type. Affordable priced items are bought, equipped and paid for;
		// unaffordable ones do nothing.
		DecoItem deco = decoItems[activeItem];
		if (DecoManager.OwnsDeco(deco))
		{
			m_EquipButton.SetTextures(m_EquipButtonSelected, m_EquipButtonSelected, m_EquipButtonSelected, m_EquipButtonDisabled);
			Save();
		}
		else if (DecoManager.IsDecoInAppPurchase(deco))
		{
			// Unlock types not listed below leave the topic empty.
			string topic = string.Empty;
			if (deco.decoType == DecoItem.DecoType.UnlockByPonyInapp)
			{
				topic = "Pony";
			}
			else if (deco.decoType == DecoItem.DecoType.UnlockByAppaloosaInapp)
			{
				topic = "Appaloosa";
			}
			else if (deco.decoType == DecoItem.DecoType.UnlockByShireHorseInapp)
			{
				topic = "ShireHorse";
			}
			else if (deco.decoType == DecoItem.DecoType.UnlockByDecoShowJumingInapp)
			{
				topic = "DecoShow";
			}
			else if (deco.decoType == DecoItem.DecoType.UnlockByDecoWesternInapp)
			{
				topic = "DecoWestern";
			}
			else if (deco.decoType == DecoItem.DecoType.UnlockByDecoDressageInapp)
			{
				topic = "DecoDressage";
			}
			Store.IngameStoreUI.Show(topic);
			m_StoreOpen = true;
		}
		else if (deco.price <= Game.GetSaveData().GetMoney())
		{
			DecoManager.BuyDeco(deco);
			equippedIndices[activeTab] = activeItem;
			Save();
			// Money is deducted after Save, so Game.Save runs again to store the new balance.
			Game.GetSaveData().AddMoney(-deco.price);
			Game.Save();
			ShowEquipButton();
		}
	}

	protected void OnEnable()
	{
		// Swipes are handled only while this component is enabled.
		FingerGestures.OnSwipe += OnSwipe;
	}

	protected void OnDisable()
	{
		FingerGestures.OnSwipe -= OnSwipe;
	}

	private void OnSwipe(Vector2 _startPos, FingerGestures.SwipeDirection _direction, float _velocity)
	{
		if (_direction == FingerGestures.SwipeDirection.Left)
		{
			// A left swipe moves to the next item and a right swipe to the previous one, as the
			// arrow buttons do.
			ChangeIndex(1);
		}
		else if (_direction == FingerGestures.SwipeDirection.Right)
		{
			ChangeIndex(-1);
		}
	}
}
