/*
 * Chooses a locale from the system preference, maps it to one of the inspector's supported
 * locales, loads that locale's text resource into the shared ILocaManager and hands its character
 * set to FontManager. The constructor stores the instance before Awake, while GetString, Exists
 * and GetLocale read the static state Awake prepares, so they must not run before it.
 */
using UnityEngine;

using GarvoMex;

public class LocaManager:MonoBehaviour {
	public static string baseFileName    = "xml/loca_";
	
	[System.Serializable]
	public sealed class LocaMapping { 
		public string requestedLoca;
		public string usedLoca;
	}

	public string     locale = "en";
	public string[]   supportedLocales;
	public string     editorLocale = "en";

	
	static LocaManager instance;
	static ILocaManager locaMgr;
	
	
	public LocaManager () {
		instance = this;
	}
		

	public static void InitForEditor() {
		instance.Awake();
	}

	public void Awake()
	{
		locaMgr = ILocaManager.Instance();
		string locale = SystemLocaleWrapper.GetPreferredLocale();
		if(string.IsNullOrEmpty(locale))
			SetLocale(this.locale);
		else {
			// Normalizes a system value such as 'pt_BR' to 'pt-br' before validation.
			locale = locale.Replace('_', '-');
			locale = locale.ToLower();
			SetLocale(locale);
		}
		FontManager.SetLocaChars(locaMgr.GetUsedCharacterSet());
	}
	
	public static string GetString(string _id) {
		
		if(_id == null || _id == string.Empty) {
			Debug.LogError("empty loca id");
			return "ERROR";
		}
			
		// if the id has no scope, use Default
		if(_id.IndexOf('.') == -1)
			_id = "Default." + _id;
			
		// Unscoped ids were prefixed above, so 'TITLE' is looked up as 'Default.TITLE'; a missing
		// entry yields 'UNKNOWN_LOCA_Default.TITLE' rather than null.
		string result = locaMgr[_id];
		if(result == null)
			return "UNKNOWN_LOCA_" + _id;
			
		// make it dynamic
		result = result.Replace("%BREAK%", "\n");
		
		return result;
	}

	public static bool Exists(string _id) {
		if (_id.IndexOf('.') == -1)
			_id = "Default." + _id;
		return (locaMgr[_id] != null);
	}
			
	public static string GetLocale() {
		return instance.locale; 
	}
	
	public static void SetLocale(string _locale)
	{
		instance.locale = ValidateLocale(_locale);
		print("set locale: " + instance.locale + " (requested locale was: " + _locale + ")");
		TextAsset textAsset = (TextAsset)Resources.Load(baseFileName + instance.locale);
		
		Debug.Log("SetLocale: " + baseFileName + instance.locale);
		Debug.Log(textAsset);
		
		// The resource 'xml/loca_' plus the validated locale must exist, since its bytes are read
		// directly.
		locaMgr.LoadFromText(textAsset.bytes);
	}



// sets the right locale according to desired locale and the actually supported locales
	private static string ValidateLocale(string _desiredLocale)
	{
		// Walks the fallback chain until a supported entry is found: with supported locales en and
		// de, 'fr-ca' tries 'fr-ca', then 'fr', then 'en'. If the chain runs out, the current
		// locale field is returned.
		do
		{
// check if we got a supported locale
			for (int i = 0; i < instance.supportedLocales.Length; i++)
			{
				if (instance.supportedLocales[i] == _desiredLocale)
				{
					return _desiredLocale;
				}
			}

// if we did not check for a fallback language
			_desiredLocale = GetFallbackLanguage(_desiredLocale);
          
		}
		while (!string.IsNullOrEmpty(_desiredLocale));

// fallback to the default
		return instance.locale;
	}


	private static string GetFallbackLanguage(string _language) 
	{
		if (string.IsNullOrEmpty(_language) || string.Compare(_language, "en") == 0) 
			return null;

		int i = _language.IndexOf('-');
		string result = string.Empty;
		if (i < 0)
			result = "en";
		else result = _language.Substring(0, i);

		Debug.Log("LocaManager: GetFallbackLanguage(" + _language + "): " + result);

		return result;
	}
}
