/*
 * Keeps a static table of fonts indexed by FontType and fills it in Init, choosing the standard or
 * the Unicode pair for the normal and bold slots from the current locale. Init needs both the
 * Awake-set instance and the characters passed to SetLocaChars, so whichever arrives second
 * triggers it and their order does not matter. Until Init runs, GetFont returns null for every
 * slot.
 */
using UnityEngine;
using System;

public class FontManager:MonoBehaviour
{
    public Font fontStd;
    public Font fontStdBold;
    public Font fontUnicode;
    public Font fontUnicodeBold;
    public Font fontOpensans;
    public Font fontCounter;

    private static FontManager instance;
    private static Font[] fonts = new Font[(int)FontType.numFonts];

    private static string locaChars;
    private static string[] stdLanguages = new string[]{ "en", "de", "fr", "it", "es", "pt" };

    private void Awake()
    {
		instance = this;
		
		if (!string.IsNullOrEmpty(locaChars))
			Init();
    }

    public static Font GetBestFont(FontName _fontName)
    {

        // Georgia returns the bold font; every other name returns the normal font.
        if (_fontName == FontName.Georgia)
        {
            return GetFont(FontType.bold);	
        }
        int i = _fontName == FontName.Georgia ? 1 : 0;
	return GetFont((FontType)i);
    }
		
    public static Font GetFont(FontType _type)
    {
        return fonts[(int)_type];
    }

    public static void SetLocaChars(string _chars)
    {
        locaChars = _chars;
        if (instance != null)
            Init();
    }
		
    public static bool SetFont(GUIStyle _style)
    {

        // Needs Awake to have run; a style already using a Unicode font is moved to whatever the
        // normal or bold slot now holds, and the result tells whether it changed.
        if (_style.font == instance.fontUnicode)
        {
            _style.font = FontManager.GetFont(FontType.normal);
            return true;
        }
        if (_style.font == instance.fontUnicodeBold)
        {	
            _style.font = FontManager.GetFont(FontType.bold);   
            return true;
        }
        return false;
    }

    static void Init()
    {
        string locale = LocaManager.GetLocale();
        bool standardLanguage = false;
        fonts[(int)FontType.universal] = instance.fontUnicode;
		fonts[(int)FontType.counter] = instance.fontCounter;
		fonts[(int)FontType.opensans] = instance.fontOpensans;
	
        for(int i=0; i<stdLanguages.Length; i++) {
            // The match is exact: 'de' picks the standard fonts, but a validated locale such as
            // 'de-at' falls through to the Unicode pair.
            if(stdLanguages[i].CompareTo(locale) == 0) {
	    fonts[(int)FontType.normal] = instance.fontStd;
	    fonts[(int)FontType.bold] = instance.fontStdBold;
	    standardLanguage=true;
                break; 
            }
        }
        if(!standardLanguage) {
            fonts[(int)FontType.normal] = instance.fontUnicode;
	    fonts[(int)FontType.bold] = instance.fontUnicodeBold;	    
        }
        
        string numbers = "0123456789";
        for(int i=0; i<(int)FontType.numFonts; i++) {
	    if(fonts[i]==null) continue;
	    if(!fonts[i].dynamic) continue;
	    for(int j=0; j<numbers.Length; j++) {
                // Digits are appended on the first dynamic font, so 'abc' becomes 'abc0123456789'
                // and later fonts request that same string.
                if (locaChars.IndexOf(numbers[j]) < 0)
	                locaChars += numbers[j];
	    }
	    fonts[i].RequestCharactersInTexture(locaChars);
        }
    
    }
}
