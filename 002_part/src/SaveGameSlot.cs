/*
 * Serializable inspector data for one save slot: its file name, buttons, star text, display name
 * and emptiness.
 */
using UnityEngine;

[System.Serializable]
public class SaveGameSlot {

    public string fileName;
    public UIButton button;
    public UIButton deleteButton;
    public UITextField stars;
    public string name;
    public string locaId;

    [HideInInspector]
    public bool isEmpty = true;

    

    public SaveGameSlot()
    {
    }
}
