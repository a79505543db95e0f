/*
 * Builds the stable scene: one box per horse is laid out along the z axis, each holding a spawned
 * horse model, and the boxes are linked into a ring for swiping. Every frame, Update works out a
 * state from the camera's current target and whether the camera has reached it. Each change of
 * state turns swipe, drag panning, box colliders and popups on or off, showing either the minigame
 * selection or a store page. Stroke minigames are created inside the current box and may chain
 * into a follow-up game when stopped. MinigameVariation holds the inspector-tuned data for one
 * stroke variation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controls all logic inside stable.
/// </summary>
public class Stable : HouseInside
{
	/// <summary>
	/// States are derived by GetState from the camera target. Moving covers any frame in which the
	/// camera has not yet arrived.
	/// </summary>
	private enum State
	{
		None,
		Moving,
		RoomOverview,
		AtBox,
		StrokeGameActive,
		TempTarget,
		StoreOpen
	}

	public GameObject strokePrefab;
	public GameObject[] stablePrefabs;
	public GameObject boxPrefab;
	/// <summary>
	/// Box i sits at x = m_BoxOffsetX, z = m_BoxOffsetZ + i * m_BoxWidth; for example, box 2 is at
	/// z = 0.37 + 2 * 5 = 10.37.
	/// </summary>
	public float m_BoxOffsetX = -4.64f;
	public float m_BoxOffsetZ = 0.37f;
	public float m_BoxWidth = 5.0f;
	/// <summary>
	/// A drag across the full screen width pans the overview camera by this many units along z.
	/// </summary>
	public float m_CameraDragSpeed = 3.0f;
	private StrokeMinigame strokeGame = null;
	/// <summary>
	/// Starting in RoomOverview means the first Update at the overview causes no transition, which
	/// is why Start subscribes to drag events itself.
	/// </summary>
	private Stable.State state = Stable.State.RoomOverview;
	private const int maxBoxes = 11;
	private GameObject[] boxes;
	private GameObject[] horses;
	/// <summary>
	/// Holds the camera target from before a stroke game started, so StopStroking can return the
	/// camera to it.
	/// </summary>
	private CameraTarget lastCamTarget;
	private CameraTarget currentBox = null;
	/// <summary>
	/// FinalizeQuickBuy compares this with the bought horse's slot to refresh the box the player is
	/// looking at.
	/// </summary>
	private int currentBoxNum = 0;
	private bool isAtTarget = false;
	private CameraControl cc;
	private GameObject[] m_NameTags;
	/// <summary>
	/// This is never assigned, so it stays 0 and panning clamps at z = 0.
	/// </summary>
	private float m_CameraDragMin;
	private float m_CameraDragMax;

	/// <summary>
	/// Slot index to horse type; the index is shared with boxes, horses and m_NameTags. It needs at
	/// least HorseManager.GetNumHorses() entries, or SpawnHorseInBox indexes past its end.
	/// </summary>
	public HorseType[] m_BoxHorseTypes =
	{
		HorseType.BigBrownHorse,
		HorseType.BigWhiteHorse,
		HorseType.PremiumPony,
		HorseType.Appaloosa,
		HorseType.ShireHorse,
		HorseType.Quarterhorse,
		HorseType.Clydesdale,
		HorseType.Mustang,
		HorseType.Knabstrupper,
		HorseType.Unicorn,
		HorseType.Tinker
	};

	/// <summary>
	/// Display names kept at the same slot index as m_BoxHorseTypes.
	/// </summary>
	public string[] m_BoxHorseName =
	{ 
		"Brown", 
		"White",
		"Pony",
		"Appaloosa",
		"Shire Horse",
		"Quarterhorse",
		"Clydesdale",
		"Mustang",
		"Knabstrupper",
		"Unicorn",
		"Tinker"
	};

	protected override void Start()
	{
		// Reassigning the array here replaces any values set in the inspector, so the slot order
		// always comes from this code.
		m_BoxHorseTypes = new HorseType[]
		{
			HorseType.BigBrownHorse,
			HorseType.BigWhiteHorse,
			HorseType.PremiumPony,
			HorseType.Appaloosa,
			HorseType.ShireHorse,
			HorseType.Quarterhorse,
			HorseType.Clydesdale,
			HorseType.Mustang,
			HorseType.Knabstrupper,
			HorseType.Unicorn,
			HorseType.Tinker
		};
			
		base.Start();

		FlurryHandler.LogEvent("enter_stable");
		SupersonicWrapper.LoadInterstitials(false);

		SaveData saveData = Game.GetSaveData();

		// Places the overview camera at the current horse's box; it needs only m_BoxWidth, not the
		// boxes.
		SetStartCameraPosition();

		cc = CameraControl.GetInstance();
		// boxes, horses and m_NameTags are all sized by horse count and indexed by slot.
		boxes = new GameObject[HorseManager.GetNumHorses()];
		horses = new GameObject[boxes.Length];
		m_NameTags = new GameObject[boxes.Length];
		GameObject stableParent = transform.Find("_Stable").gameObject;
		for(int i = 0; i < boxes.Length; ++i)
		{
			GameObject go = Instantiate(boxPrefab);
			boxes[i] = go;
			go.name = "box_" + i;
			Vector3 pos = Vector3.zero;
			pos.x = m_BoxOffsetX;
			pos.z = m_BoxOffsetZ + i*m_BoxWidth;
			go.transform.position = pos;
			go.transform.rotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
			go.transform.parent = stableParent.transform;

			// Every box prefab needs a child named "barn_nametag"; otherwise Find returns null and
			// reading .gameObject throws.
			m_NameTags[i] = go.gameObject.transform.Find("barn_nametag").gameObject;
			HorseNametag nt = m_NameTags[i].GetComponent<HorseNametag>();
			if (nt)
			{
                nt.SetHorseName(string.Empty);
			}
		}

		// Horses are spawned in a second loop because SpawnHorseInBox needs the finished boxes
		// array and every name tag already in place.
		for(int i = 0; i < boxes.Length; ++i)
		{
			SpawnHorseInBox(i);
		}

		// setup swipe behavior and neighbor boxes
		for(int i = 0; i < boxes.Length; ++i)
		{
			SwipeBehaviorZoomTo swipe = boxes[i].AddComponent<SwipeBehaviorZoomTo>();
			swipe.overviewTarget = startCamera;
			GameObjectLinkedList lst = boxes[i].AddComponent<GameObjectLinkedList>();
			// The ends wrap around, so box 0's prev is the last box and the last box's next is box
			// 0. Box 0 reads boxes[1], so at least two boxes are required.
			if(0 == i)
			{
				lst.next = boxes[1];
				lst.prev = boxes[boxes.Length - 1];
			}
			else if((boxes.Length - 1) == i)
			{
				lst.next = boxes[0];
				lst.prev = boxes[boxes.Length - 2];
			}
			else
			{
				lst.prev = boxes[i - 1];
				lst.next = boxes[i + 1];
			}
		}

		// This is the z of the last box without the z offset; with 11 boxes it is 10 * 5 = 50.
		m_CameraDragMax = (boxes.Length - 1) * m_BoxWidth;

		// Subscribed here because no transition into RoomOverview happens at start.
		StartCaptureDrag();

		// Show firstvisit message
		if (!saveData.hasSeenStable)
		{
			InfoTextPopup infoPopup = InfoTextPopup.ShowPopup();
			infoPopup.Setup(Portrait.Stable, "NPC_FirstVisitStable");
			saveData.hasSeenStable = true;
		}

	}

	private void SpawnHorseInBox(int _slot)
	{
		// Ownership decides below whether the real stable model or the ghost model is kept.
		HorseType htype = m_BoxHorseTypes[_slot];
		bool hasHorse = HorseManager.IsHorseOwned(htype);
		
		HorsePrefab prefab = null;
		for (int i = 0; i < boxes.Length; ++i)
		{
			prefab = HorseManager.GetHorsePrefab(htype);
			if (prefab != null && m_BoxHorseTypes[_slot] == prefab.horseType)
				break;
		}
		// Without a prefab, the slot's name tag is hidden and horses[_slot] stays null, leaving
		// the box empty.
		if (prefab == null)
		{
			Debug.LogError("horse prefab not found for slot=" + _slot);
			m_NameTags[_slot].SetActive(false);
			return;
		}
		else
		{
			m_NameTags[_slot].SetActive(true);
			HorseNametag nt = m_NameTags[_slot].GetComponent<HorseNametag>();
			if (nt)
			{
				nt.SetHorseNum(prefab.horseType);
			}
		}
		
		HorsePrefab horse = Instantiate(prefab);
		horse.transform.parent = boxes[_slot].transform;
		horse.transform.localPosition = Vector3.zero;
		horse.transform.rotation = Quaternion.AngleAxis(180, Vector3.up);
		horse.gameObject.SetActive(true);
		horses[_slot] = horse.gameObject;
		
		// tweak ani
		AnimationQueue horseAQ = horse.horseStable.GetComponent<AnimationQueue>();
		horseAQ.QueueAnimationSet("idle");
		
		string clipName = horse.horseStable.GetComponent<Animation>().clip.name;
		AnimationState aniState = horse.horseStable.GetComponent<Animation>()[clipName];
		// Staggers each horse's idle phase by slot so the horses don't move in step; with a 2 s
		// clip, slot 3 of 11 starts at 2 * 3 / 11 ≈ 0.55 s.
		aniState.time = (aniState.length * _slot) / boxes.Length;

		// remove spare horse model
		Destroy(horse.horseRide.gameObject);
		if (hasHorse)
			Destroy(horse.ghostHorse.gameObject);
		else
			Destroy(horse.horseStable.gameObject);
	}
	
	/// <summary>
	/// Returns the first slot holding the type, and 0 when none does, so callers never get -1.
	/// </summary>
	private int GetBoxForHorse(HorseType _horseType)
	{
		for(int i = 0; i < m_BoxHorseTypes.Length; ++i)
		{
			if(m_BoxHorseTypes[i] == _horseType)
				return i;
		}
		return 0;
	}
	
	/// <summary>
	/// Checks run in order: an open info-text popup freezes the current state, then the overview
	/// camera, box targets, an active stroke game, the temp target and the store camera. Anything
	/// else logs an error and gives None.
	/// </summary>
	private Stable.State GetState(CameraTarget _target)
	{
		Popup popup = Game.GetMenuController().GetPopup();
		if (popup != null && popup.type == PopupType.InfoText)
		{
			return state;
		}

		if(_target == startCamera)
			return Stable.State.RoomOverview;
		
		// Box names come from Start ("box_" + i). Because this test comes before the stroke test,
		// a box target still reports AtBox while a stroke game runs.
		if(_target.name.IndexOf("box_") != -1)
			return Stable.State.AtBox;
		
		if(strokeGame != null)
			return Stable.State.StrokeGameActive;
		
		if(_target == cc.tempTarget)
			return Stable.State.TempTarget;
		
		if(_target.name.IndexOf("storeCamera") != -1)
			return Stable.State.StoreOpen;
		
		Debug.LogError("cannot determine state for cameratarget=" + _target);
		
		return Stable.State.None;
	}
	
	/// <summary>
	/// Update calls this every frame, so the early return keeps OnStateChanged limited to real
	/// transitions.
	/// </summary>
	private void SetState(Stable.State _state)
	{
		if(state == _state)
			return;
		
		Debug.Log("change state: " + state + " -> " + _state);
		// At this point the field still holds the old state; it is updated only after the handler
		// returns.
		OnStateChanged(state, _state);
		state = _state;
	}
	
	private void OnStateChanged(Stable.State _lastState, Stable.State _newState)
	{
		// disable swipe behavior
		SwipeBehaviorZoomTo.isEnabled = false;
		EndCaptureDrag();

		if(_newState == Stable.State.Moving)
		{
			// Once the camera starts moving, a minigame-selection or quick-buy popup for the box
			// being left is closed.
			Popup popup = Game.GetMenuController().GetPopup();
			if (popup != null)
			{
				if (popup.type == PopupType.MinigameSelection ||
				    popup.type == PopupType.QuickBuy)
				{
					Debug.Log("close minigame popup");
					MenuController.ClosePopup();
				}
			}
		}
		else if(_newState == Stable.State.AtBox)
		{
			// enable swipe behavior
			SwipeBehaviorZoomTo.isEnabled = true;
			
			// get current horse num
			string name = cc.currentTarget.name;
			// Parses the number after the first '_', so "box_7" gives 7. Any other target name
			// format makes int.Parse throw.
			int index = name.IndexOf('_') + 1;
			string num = name.Substring(index);
			int boxNum = int.Parse(num);
			
			Debug.Log("selecting box: " + boxNum);
			// The horse is selected even when the box is empty.
			HorseManager.SelectHorseByType(m_BoxHorseTypes[boxNum]);
			
			currentBox = cc.currentTarget;
			currentBoxNum = boxNum;
			
			// An owned horse opens the minigame selection and disables the box colliders so taps
			// don't reach other boxes. An empty box opens its store page; BigBrownHorse and
			// BigWhiteHorse have no case, so nothing opens for them.
			bool isEmpty = !HorseManager.HasHorse(m_BoxHorseTypes[boxNum]);
			
			Debug.Log("box empty=" + isEmpty);
            if (!isEmpty)
			{
                Game.GetMenuController().ShowPopup(PopupType.MinigameSelection, PopupBehavior.ReopenIfAlreadyPresent);
                SetCollidersEnabled(false);
			}
			else
			{
				// show specific info
				switch(m_BoxHorseTypes[boxNum])
				{
				case HorseType.PremiumPony:
                    Store.IngameStoreUI.Show("Pony");
					break;
				case HorseType.Appaloosa:
                    Store.IngameStoreUI.Show("Appaloosa");
					break;
				case HorseType.ShireHorse:
                    Store.IngameStoreUI.Show("ShireHorse");
					break;
				case HorseType.Clydesdale:
                    Store.IngameStoreUI.Show("Clydesdale");
					break;
				case HorseType.Quarterhorse:
                    Store.IngameStoreUI.Show("Quarterhorse");
					break;
				case HorseType.Mustang:
                    Store.IngameStoreUI.Show("Mustang");
					break;
				case HorseType.Knabstrupper:
                    Store.IngameStoreUI.Show("Knabstrupper");
					break;
				case HorseType.Unicorn:
                    Store.IngameStoreUI.Show("Unicorn");
					break;
				case HorseType.Tinker:
                    Store.IngameStoreUI.Show("Tinker");
					break;
				}
			}
		}
		else if(_newState == Stable.State.RoomOverview)
		{
			// Back at the overview, drag panning and box taps are restored after leaving a box.
			StartCaptureDrag();

			Debug.Log("restore boxes colliders after swiping up from a box");
			SetCollidersEnabled(true);
		}
	}

	// Update is called every frame, if the MonoBehaviour is enabled.
	private void Update()
	{
		// The state is re-derived every frame from the camera rather than stored by callers.
		CameraTarget target = cc.currentTarget;
		bool isCameraAtTarget = cc.IsAtTarget(target);
		if(!isCameraAtTarget)
			SetState(Stable.State.Moving);
		else
			SetState(GetState(target));
	}

	/// <summary>
	/// Setting StoreOpen before retargeting runs the transition at once. A scene object named
	/// "storeCamera" must exist, and its name also matches the test in GetState.
	/// </summary>
	public void OnOpenStore()
	{
		SetState(Stable.State.StoreOpen);
		cc.SetTarget(GameObject.Find("storeCamera"));
	}
	
    public override void OnBack()
    {
        Debug.LogWarning("OnBack at state=" + state + " with strokeGame=" + strokeGame);

        SaveData saveData = Game.GetSaveData();
        // The name-tag hint is shown once, and only after the energy-full message has been seen.
        if (saveData.hasSeenEnergyFullMessage && !saveData.hasSeenStableNameTagMessage)
        {
	        InfoTextPopup infoPopup = InfoTextPopup.ShowPopup();
	        infoPopup.Setup(Portrait.Stable, "STABLE_NAMETAG_MSG");
            saveData.hasSeenStableNameTagMessage = true;
        }


		Popup popup = Game.GetMenuController().GetPopup();
        // Back is ignored while any popup other than the minigame selection or quick-buy is open.
        if(popup != null && popup.type != PopupType.MinigameSelection && popup.type != PopupType.QuickBuy)
        {
            Debug.LogWarning("blocked OnBack because popup is open");
            return;
        }

		// Stopping a stroke game by Back skips both the follow-up and the cooldown.
		if(strokeGame != null)
		{
            Debug.LogWarning("stop stroking by back button");
			StopStroking(true, true);
			return;
		}
		
		// Returns to the overview. StopAllCoroutines also cancels a pending delayed follow-up
		// game, and the camera is re-centred on the current horse's box.
		if(state == Stable.State.AtBox || state == Stable.State.Moving || state == Stable.State.TempTarget)
		{
			SetStartCameraPosition();
			StopAllCoroutines();
			MenuController.ClosePopup();
			SetCollidersEnabled(true); // restore collider on going back so next time back is pressed we can "selectHorse"
			cc.UseTempTargetNow();
			cc.SetTarget(startCamera.gameObject);
		}
		else if(state == Stable.State.StoreOpen)
		{
			cc.SetTarget(startCamera.gameObject);
		}
		else
		{
			// Only from the overview or a None state does Back leave the stable for the farm,
			// after an interstitial.
			SupersonicWrapper.ShowInterstitials();
			Game.ShowFarmOverview();
		}
	}

	/// <summary>
	/// Requires currentBox to be set, which happens on entering AtBox. Name tag input is locked
	/// while the game runs.
	/// </summary>
	private void StartStroking(MinigameType _gameType)
	{
		ActivateNametags(false);	// disable so that name is greyed out

		GameObject go = Instantiate(strokePrefab);
		strokeGame = go.GetComponent<StrokeMinigame>();
		strokeGame.transform.parent = currentBox.transform;
		strokeGame.transform.localPosition = Vector3.zero;
		
		HorsePrefab currentHorse = currentBox.GetComponentInChildren<HorsePrefab>();
		strokeGame.SetGameType(_gameType, currentHorse, currentBox);
		strokeGame.transform.Rotate(Vector3.up * 180, Space.World);
		Camera.main.transform.Rotate(Vector3.up * 180, Space.World);
		Vector3 pos = Vector3.zero;
		// Only x is set; the box's world x is used as the local position of the info button and
		// progress bar.
		pos.x = currentBox.transform.position.x;
		GameObject infoButton = strokeGame.transform.Find("InfoButton").gameObject;
		if (infoButton)
		    infoButton.transform.localPosition = pos;
		GameObject progressBar = strokeGame.transform.Find("ProgressBar").gameObject;
		if (progressBar)
		    progressBar.transform.localPosition = pos;
	}

	/// <summary>
	/// Waits one second before starting a chained follow-up game.
	/// </summary>
	private IEnumerator StartStrokingDelayed(MinigameType _minigameType)
	{
		yield return new WaitForSeconds(1.0f);
		StartStroking(_minigameType);
	}
	
	/// <summary>
	/// Passing true also collects colliders on inactive children.
	/// </summary>
	private void SetCollidersEnabled(bool _enabled)
	{
		for(int i = 0; i < boxes.Length; ++i)
		{
			BoxCollider[] cols = boxes[i].GetComponentsInChildren<BoxCollider>(true);
			for(int j = 0; j < cols.Length; ++j)
			{
                cols[j].enabled = _enabled;
            }
        }
    }
    
    /// <summary>
    /// Public entry point: allows a follow-up game and starts the cooldown when there is none.
    /// </summary>
    public void StopStroking()
    {
        StopStroking(false, false);
    }
    
    /// <summary>
    /// _ignoreFollowUp prevents chaining, and _goBack skips the cooldown; OnBack passes true for
    /// both.
    /// </summary>
    private void StopStroking(bool _ignoreFollowUp, bool _goBack)
    {
        ActivateNametags(true); // enable name tag for editing
		
		bool followUp = false;
		if(strokeGame != null && !_ignoreFollowUp)
		{
			followUp = strokeGame.currentVariation.followUp;
		}
		
		// The camera returns to the saved target only when no follow-up follows. Otherwise
		// lastCamTarget is kept for the chained game.
		if(lastCamTarget != null)
		{
			cc.UseTempTargetNow();
			if(!followUp)
			{
				cc.SetTarget(lastCamTarget.gameObject);
				lastCamTarget = null;
			}
		}
		
		if(strokeGame != null)
		{
			MinigameType followUpMinigameType = strokeGame.currentVariation.followUpType;
			// The follow-up type and flag are read and the cooldown started before the stroke game
			// object is destroyed, because the variation belongs to that object.
			if (!followUp && !_goBack) {
				strokeGame.StartCooldown();
			}
			DestroyImmediate(strokeGame.gameObject, true);
			
			// During a follow-up the box colliders stay disabled, and they are re-enabled only
			// when the chain ends.
			if(followUp)
			{
				StartCoroutine(StartStrokingDelayed(followUpMinigameType));
			}
			else
            {
                SetCollidersEnabled(true);
            }
            
            // Clearing the reference lets GetState and OnBack see that no game is running.
            strokeGame = null;
		}
	}
	
	public void OnStartStroking(EventInfo _info)
	{
		MinigameButton mb = _info.caller.GetComponent<MinigameButton>();
		// The current camera target is saved before the popup closes, so StopStroking can return
		// to it.
		lastCamTarget = CameraControl.GetInstance().currentTarget;
		MenuController.ClosePopup();
		StartStroking(mb.minigameType);
	}

	public void FinalizeQuickBuy(string _productId)
	{
		MenuController.ClosePopup();

		int boxIndex = -1;
		HorseType type = HorseType.None;
		// An unknown id leaves type as None. GetBoxForHorse then gives slot 0 unless None is
		// listed, and None is still passed to AddHorse.
		if (_productId == "Pony")
			type = HorseType.PremiumPony;
		else if (_productId == "Appaloosa")
			type = HorseType.Appaloosa;
		else if (_productId == "ShireHorse")
			type = HorseType.ShireHorse;
		else if (_productId == "Clydesdale")
			type = HorseType.Clydesdale;
		else if (_productId == "Quarterhorse")
			type = HorseType.Quarterhorse;
		else if (_productId == "Mustang")
			type = HorseType.Mustang;
		else if (_productId == "Knabstrupper")
			type = HorseType.Knabstrupper;
		else if (_productId == "Unicorn")
			type = HorseType.Unicorn;
		else if (_productId == "Tinker")
			type = HorseType.Tinker;
		else
		{
			Debug.LogWarning ("Unknown Horstyp " + _productId + " in FinalizeQuickBuy");
		}
		boxIndex = GetBoxForHorse (type);
		HorseManager.AddHorse (type);

		// delete old one
		if(boxIndex >= 0)
		{
			if(horses[boxIndex] != null)
			{
				// Destroy takes effect at the end of the frame, so the old and new horse briefly
				// exist together.
				Destroy(horses[boxIndex]);
				horses[boxIndex] = null;
			}
			// insert new one
			SpawnHorseInBox(boxIndex);
		}
		
		// update state
		if (state == Stable.State.AtBox && currentBoxNum == boxIndex)
		{
			// Forcing None and then AtBox reruns OnStateChanged, so a just-bought horse's box now
			// opens the minigame selection instead of the store.
			state = Stable.State.None;
			SetState(Stable.State.AtBox);
		}
	}



    private void ActivateNametags(bool _active)
    {
        foreach(var go in m_NameTags)
        {
            // Only the first InputField under each name tag is toggled.
            var inputs = go.GetComponentsInChildren<InputField>();
            if (inputs.Length > 0)
            {
                inputs[0].interactable = _active;
            }
        }
    }

		
	private void SetStartCameraPosition()
	{
		SaveData saveData = Game.GetSaveData();
		
		Vector3 pos = startCamera.transform.position;
			
			// The z is slot times box width with no offset; for example, Appaloosa in slot 3 gives
			// z = 15.
			pos.z = GetBoxForHorse(HorseManager.GetCurrentHorseModel().horseType) * m_BoxWidth;
		startCamera.transform.position = pos;
	}

	private void StartCaptureDrag()
	{
		// EndCaptureDrag removes these same handlers, so calls are expected in pairs.
		FingerGestures.OnDragBegin += OnDragStart;
		FingerGestures.OnDragMove += OnDragMove;
		FingerGestures.OnDragEnd += OnDragEnd;
	}

	private void EndCaptureDrag()
	{
		FingerGestures.OnDragBegin -= OnDragStart;
		FingerGestures.OnDragMove -= OnDragMove;
		FingerGestures.OnDragEnd -= OnDragEnd;
	}

	public void OnDragStart(Vector2 fingerPos, Vector2 startPos)
	{
	}

	public void OnDragMove(Vector2 fingerPos, Vector2 delta)
	{
		Vector3 pos = startCamera.transform.position;

		// The horizontal move is normalized by screen width: a 540 px drag on a 1080 px screen at
		// speed 3 moves z by 0.5 * 3 = 1.5. A rightward drag lowers z, moving toward box 0.
		float deltaNorm = delta.x / Screen.width;
		pos.z -= deltaNorm * m_CameraDragSpeed;
		pos.z = Mathf.Clamp(pos.z, m_CameraDragMin, m_CameraDragMax);

		startCamera.transform.position = pos;
	}

	public void OnDragEnd(Vector2 fingerPos)
	{
	}
}

/// <summary>
/// Data for one stroke variation, edited in the inspector. StopStroking reads followUp and
/// followUpType from it to chain the next game.
/// </summary>
[System.Serializable]
public class MinigameVariation
{
	public string name;

	public MinigameType minigameType;
	public MinigameType parentType = MinigameType.NONE;
	public ParticleSystem strokeEffect;
	
	[Header("Requirements")]
	public int requiredXP;
	
	[Header("Rewards")]
	public int rewardXP;
	public int rewardEnergy;
	public float cooldownSeconds;
	
	[Header("Graphics")]
	public UIElement brushImage;
	public bool showInfoTextPopup = true;
	public Texture2D infoImage;
	public float moveSensX = 1.0f;
	public float moveSensY = 1.0f;
	public float maxStroke = 4.0f;
	public string cameraName;
	public string[] hitboxNames;
	
	public GameObject fingerFollowingModel;
	public string staticModelName;
	public AnimationClip staticAni;
	public bool reverseAni = false;
	public string horseAnimSetName;
	
	[Header("FollowUp")]
	public bool followUp;
	public MinigameType followUpType;
	
	[Header("Sound")]
	public AudioClip sound;
	public bool stopSoundOnFingerHalt;
		public bool scratchFeetHack;
}
