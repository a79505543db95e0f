/*
 * Holds the one active SaveData through a static instance set in the constructor. Creating a new
 * game assigns a fresh SaveData with the slot's file and localized name, and loading replaces it
 * with the deserialized file. Save writes it back to the current file only while the menu
 * controller is in game.
 */
using UnityEngine;

public class SaveGameHelper : MonoBehaviour {

	[SerializeField] private SaveData 	saveGame;
	private string 				currentSaveGameFile;

	// reference to self
	private static SaveGameHelper instance;

	public SaveGameHelper() {
		instance = this;
	}

	public static SaveData GetSaveData() {
		// Returns null both before any instance exists and while no save is loaded, so callers
		// must check for it.
		if(instance == null || instance.saveGame == null) {
			return null;
		}
		return instance.saveGame;
	}

	public static void CreateNewSaveGame(SaveGameSlot _slot) {

		instance.saveGame = new SaveData();
		instance.currentSaveGameFile = _slot.fileName;
		instance.saveGame.name = LocaManager.GetString(_slot.locaId);
		
		Store.IngameStore.ResetDiscount();

	}

	public static void SetSaveGameName(string _name) {
		instance.saveGame.name = _name;
		Save();
	}
	
	public static void UnloadSaveGame() {
		if(instance.saveGame == null) {
			return;
		}

		// unload
		instance.saveGame = null;
	}

	public static void LoadSaveGame(string _fileName) {

		// Unloading first drops the previous save before the file is read.
		UnloadSaveGame();
		
		Debug.Log("loading savegame...");
		
		SaveData saveData = (SaveData)SaveGameManager.LoadSaveGame(_fileName, typeof(SaveData));
		instance.saveGame = saveData;
		instance.currentSaveGameFile = _fileName;
		
		Debug.Log("savegame loading complete... start playing!");
	}

	public static void Save() {

		// Writing is skipped outside the game even when a save is loaded, for example from the
		// main menu.
		if(!Game.GetMenuController().isIngame) {
			Debug.Log("cannot save game because we are no longer in the game");
			return;
		}

		if(instance.saveGame != null) {
			Debug.LogWarning("autosaving game");
			SaveGameManager.WriteSaveGame(instance.saveGame, instance.currentSaveGameFile);
		} else {
			Debug.LogError("cannot save without savegame (probably in main menu?)");
		}
	}
}
