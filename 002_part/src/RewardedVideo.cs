/*
 * Gives the attached UIButton normal and pressed textures chosen by the current locale, matched
 * against m_Locale.
 */
using UnityEngine;

public class RewardedVideo : MonoBehaviour
{
    private UIButton m_Button;

    public string[] m_Locale;
    public Texture2D[] m_Images;
    public Texture2D[] m_ImagesPress;

    // Use this for initialization
    void Start ()
    {
        m_Button = GetComponent<UIButton>();

        string locale = LocaManager.GetLocale();
        // Uppercases the locale, then keeps its first two letters, so "en-us" becomes "EN".
        locale = locale.ToUpper().Substring(0, 2);
        SetLocaleImage(locale);
    }

    public void SetLocaleImage(string _locale)
    {
        for (int i = 0; i < m_Locale.Length; i++)
        {
            // m_Images and m_ImagesPress are read at the same index as m_Locale. If nothing
            // matches, the textures stay unchanged.
            if (m_Locale[i] == _locale)
            {
                m_Button.SetTextures(m_Images[i], m_ImagesPress[i], m_Images[i], m_Images[i]);
                break;
            }
        }
    }
}
