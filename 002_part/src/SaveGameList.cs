using UnityEngine;
using System.Collections;

/// <summary>
/// This list shows the savegame slots the player can choose from.
/// </summary>
public class SaveGameList : MonoBehaviour
{
	/// <summary>
	/// All possible slots
	/// </summary>
	public SaveGameSlot[] slots;
	
	/// <summary>
	/// the savegame that will be deleted
	/// </summary>
	public SaveGameSlot markedForDeletion;
	public UIElement confirmDeletePopup;

    /// <summary>
    /// Awake shifts the list 1000 units sideways and Start shifts it back, so the two offsets must
    /// stay equal.
    /// </summary>
    public void Awake()
    {
        GetComponent<UIElement>().position.x += 1000;
    }
	
	/// <summary>
	/// Prepare the slots with the correct savegame data.
	/// </summary>
	public IEnumerator Start()
	{
		// Waits one frame before filling the slots, and the list stays shifted during that frame.
		yield return null;
		FindEmptySlots();
        GetComponent<UIElement>().position.x -= 1000;
		
		BrinozaUtils.SetActiveRecursively(confirmDeletePopup.gameObject, false);
	}

    /// <summary>
    /// Marks the empty slots and builds the list.
    /// </summary>
    private void FindEmptySlots()
    {
        // This counts only the slots that hold a file. With none, slot 0 gets a new game, so slots
        // must not be empty.
        int numUsedSlots = 0;

        // search for empty slots in the list
        foreach(var s in slots)
        {
            // A slot counts as used whenever its file exists, even if the file cannot be read.
            s.isEmpty = !SaveGameManager.DoesFileExist(s.fileName);

            if(!s.isEmpty)
                numUsedSlots++;
        }

        // if no slot is used yet, create a new savegame in slot number 1
        if (numUsedSlots == 0)
            CreateNewGame(slots[0]);
        else
            BuildList();
    }
	
	/// <summary>
	/// Empty slots hide their delete button and star display and show the empty caption.
	/// </summary>
	private void BuildList()
	{
		// check how many slots are already used
		int filledSlot = 0;
		foreach(var s in slots)
		{
			BrinozaUtils.SetActiveRecursively(s.deleteButton.gameObject, !s.isEmpty);
			BrinozaUtils.SetActiveRecursively(s.stars.transform.parent.gameObject, !s.isEmpty);
			
			var text = s.button.gameObject.GetComponentInChildren<UITextField>();
			if(s.isEmpty)
			{
				text.SetLocalizedText("SAVESLOT_EMPTY");
				s.name = string.Empty;
				continue;
			}
			
			filledSlot++;
			
			// load savegame to show player infos
			var save = SaveGameManager.LoadSaveGame(s.fileName, typeof(SaveData)) as SaveData;
			// An unreadable file is shown as empty with 0 stars. isEmpty stays false, so its
			// delete button stays visible and selecting it loads the file.
			if(save == null)
			{
				Debug.LogError("savegame seems to be corrupted: " + s.fileName);
				text.SetLocalizedText("SAVESLOT_EMPTY");
				s.name = string.Empty;
				s.stars.SetText("0");				
				continue;
			}
			
			// The caption comes from the slot's localization id and replaces the name stored in
			// the save.
			save.name = LocaManager.GetString(s.locaId);
			text.SetText(save.name);
			// fill up name and stars of the slot button
			s.name = save.name;
			int level = XP.GetLevelFromXp(save.GetXp());
			s.stars.SetText(level.ToString());
		}
		// The logged count includes slots whose file could not be read.
		FlurryHandler.LogEvent("UsedSavegames", "Slots", filledSlot.ToString());
	}
	
	/// <summary>
	/// Create the new game.
	/// </summary>
	/// <param name='_slot'>
	/// slot we are going to use.
	/// </param>
	private void CreateNewGame(SaveGameSlot _slot)
	{		
		Debug.Log("create new game: " + _slot.fileName);
		SaveGameHelper.CreateNewSaveGame(_slot);
		MenuController.ClosePopup();
		Game.StartPlaying();
        Game.OnNewGameStarted();
	}
	
	/// <summary>
	/// One of the slot buttons was touched.
	/// </summary>
	/// <param name='_info'>
	/// _info holds a reference to the button that was touched.
	/// </param>
	public void OnSlotSelected(EventInfo _info)
	{
		print("selected slot: " + _info);
		var button = _info.caller.gameObject.GetComponent<UIButton>();
		for(int i=0; i<slots.Length; i++)
		{
			// Buttons are matched by reference, and a touch that matches no slot does nothing.
			if(slots[i].button == button)
			{
				SelectSlot(slots[i]);
				break;
			}
		}
	}
	
	/// <summary>
	/// The specified slot was selected.
	/// </summary>
	/// <param name='_slot'>
	/// the clicked slot
	/// </param>
	private void SelectSlot(SaveGameSlot _slot)
	{
		string fileName = _slot.fileName;
		// if the savegame is empty, create a new saveGame
		if(_slot.isEmpty)
		{
			CreateNewGame(_slot);
			return;
		}
		
		// otherwise load the savegame
		print("load savegame: " + fileName);
		Game.LoadSaveGame(fileName);
		MenuController.ClosePopup();
	}

	#region delete save games stuff
	
	public void OnDeleteSavegame(EventInfo _info)
	{
		// find out which savegame wants to be deleted.
		var button = _info.caller.gameObject.GetComponent<UIButton>();
			// If no delete button matches, markedForDeletion keeps its old value and the
			// confirmation still opens.
			for(int i=0; i<slots.Length; i++)
		{
			if(slots[i].deleteButton == button)
			{
				markedForDeletion = slots[i];
				break;
			}
		}
		
		ConfirmDelete();
	}
	
	/// <summary>
	/// Open the confirm.
	/// </summary>
	private void ConfirmDelete()
	{
		BrinozaUtils.SetActiveRecursively(confirmDeletePopup.gameObject, true);
		
		var caption = confirmDeletePopup.gameObject.GetComponentInChildren<UITextField>();
		caption.SetLocalizedText("CONFIRM_DELETE");
		
		// Listeners are bound by method name, so renaming OnReallyDeleteSavegame or ClosePopup
		// unbinds them.
		UIButton.SetButtonListener(gameObject, "YesButton", gameObject, "OnReallyDeleteSavegame");
		UIButton.SetButtonListener(gameObject, "NoButton", gameObject, "ClosePopup");
		
		SetPanelActive(false);
	}

    private void SetPanelActive(bool _active)
    {
        var panel = transform.Find("panel").gameObject;
        // The panel is hidden by moving it 2000 units rather than deactivating it.
        panel.GetComponent<UIElement>().offset.y = _active ? 0 : 2000;
    }
	
	/// <summary>
	/// Close the popup.
	/// </summary>
	/// <param name='_info'>
	/// touch info.
	/// </param>
	private void ClosePopup(EventInfo _info)
	{	
		BrinozaUtils.SetActiveRecursively(confirmDeletePopup.gameObject, false);
		SetPanelActive(true);
	}
	
	/// <summary>
	/// Really delete the marked savegame.
	/// </summary>
	/// <param name='_info'>
	/// touch info
	/// </param>
	public void OnReallyDeleteSavegame(EventInfo _info)
	{
		BrinozaUtils.SetActiveRecursively(confirmDeletePopup.gameObject, false);
		
		Debug.LogWarning("delete savegame: " + markedForDeletion.fileName);
		SaveGameManager.DeleteSaveGame(markedForDeletion.fileName);
		
		markedForDeletion = null;
		SetPanelActive(true);
		// If the last save was deleted, the rescan creates and starts a new game in slot 0 right
		// away.
		FindEmptySlots();
	}

	#endregion

}
