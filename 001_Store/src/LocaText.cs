/*
 * Fills the sibling Text once at Awake with the localized string for id and, optionally, the font
 * for fontType, then disables itself because it has no more work.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocaText : MonoBehaviour {

	public string			id;
	public FontType			fontType;
	public bool				setFont = true;

	void Awake () {
		Text text = GetComponent<Text>();
		if(text == null) {
			Debug.LogError("LocaText: no text component found in " + gameObject.name);
			return;
		}

		if(!string.IsNullOrEmpty(id)) {
			text.text = LocaManager.GetString(id);
		}

		if(setFont) {
			text.font = FontManager.GetFont(fontType);
		}

		enabled = false;
	}
}
