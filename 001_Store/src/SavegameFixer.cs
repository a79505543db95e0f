/*
 * At Start, moves each listed save file into persistentDataPath from an older location, which is
 * "/data" followed by persistentDataPath from its "/data/" on. If the target file already exists,
 * the old copy is deleted instead.
 */
using UnityEngine;
using System.IO;

public class SavegameFixer : MonoBehaviour {

	public string[] savegames;

	// Use this for initialization
	void Start () {

		for(int i = 0; i < savegames.Length; ++i) {
			string oldPath = Application.persistentDataPath;
			int p = oldPath.IndexOf("/data/");
			if(p < 0) {
				continue;
			}
			oldPath = "/data" + oldPath.Substring(p) + "/" + savegames[i];
			if(File.Exists(oldPath)) {
				string newPath = Application.persistentDataPath + "/" + savegames[i];
				if(File.Exists(newPath)) {
					File.Delete(oldPath);
				}else {
					File.Move(oldPath, newPath);
				}
			}
		}
	}

}
