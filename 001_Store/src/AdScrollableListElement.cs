/*
 * Shows one cross-promotion banner as a list element. Populate loads the texture, link and banner
 * name, then activates the object and every child UIElement. OnGUI draws the texture at the
 * element's scaled position and turns a tap into OnClicked, which opens the link and logs an
 * analytics event. Until the name, texture and link are all non-null, OnGUI draws nothing.
 */
using UnityEngine;

public class AdScrollableListElement : ScrollableListElement
{
	private UIElement uiElement;
	private Texture2D m_NewsTexture;
	private string m_NewsLink;
	private string m_BannerName;
	public GameObject m_Blah;
	
	private static Vector2 bannerSize = new Vector2( 620.0f, 200.0f );
	
	UIElement[] elements;
	
	public int index = 1;
	
	public override void Populate()
	{	
		m_NewsTexture = null;
		m_NewsLink = string.Empty;
		
		// The texture and link come back through the ref arguments, and the return value is the
		// banner name that OnClicked and OnGUI test for null.
		m_BannerName = CrossPromo.CrossPromo.LoadSingleBanner(ref m_NewsTexture, ref m_NewsLink);

	
		if (!NewsTextureAvailable())
		{
			Debug.LogError("no news entries. cannot show banner in scrollable list");
			return;
		}
		
		BrinozaUtils.SetActiveRecursively( gameObject, true ); 
		
		elements = GetComponentsInChildren<UIElement>();
		
		foreach ( UIElement element in elements )
		{
			element.enabled = true;
		}
	}
	
	void OnEnable()
	{
		uiElement = GetComponent<UIElement>();
	}
	
	public void OnClicked( EventInfo _info )
	{
	
	    if (m_BannerName != null)
		{
			Debug.Log("ad banner clicked");
			Application.OpenURL(m_NewsLink);
			FlurryHandler.LogEvent("AdBannerClicked", "App", m_BannerName);
		}
	}
	
	public override void SetOffset( Vector2 _offset )
	{
		GetComponent<UIElement>().offset = _offset;
	}
	
	public static bool NewsTextureAvailable()
	{
		return true;
	}
	
	void OnGUI()
	{
	    if (m_BannerName == null || m_NewsTexture == null || m_NewsLink == null)
		{
			Debug.Log("adbanner tex not loaded yet...");
			return;
	
		}
		// since this has awkward padding, we need to manually calc a few things
		Vector2 myPos = uiElement.GetAccumulatedPosition();
		Rect bannerRect = new Rect( myPos.x, myPos.y, bannerSize.x, bannerSize.y );
		
		bannerRect = UIScaleManager.ApplyScaleInfo(bannerRect);
		
		// GUI coordinates run downward from the top of the screen, so y is mirrored against the
		// screen height.
		bannerRect.y = Screen.height - bannerRect.y;
		// A higher zIndex gives a lower GUI.depth, which Unity draws on top.
		GUI.depth = 10000 - uiElement.zIndex;
		
		int index = 0;
		
		if ( index == 0 )
		{
			GUI.DrawTextureWithTexCoords(bannerRect, m_NewsTexture, new Rect( 0.0f, 0.0f, 1.0f, 1.0f ), true );
		}
		else
		{
			float offsetY = 1.0f - (index-1) * 0.25f - 0.25f;
			GUI.DrawTextureWithTexCoords(bannerRect, m_NewsTexture, new Rect( 0.0f, offsetY, 0.75f, 0.25f ), true );
		}
		
		// An invisible button over the same rect catches the tap on the banner.
		if (GUI.Button( new Rect( bannerRect ), string.Empty, GUIStyle.none ))
		{
			OnClicked( null );
		}
	}
}
