/*
 * Shows a count in a text field over a background and hides both when the count is zero or less;
 * subclasses supply the count by overriding GetCount.
 */
using UnityEngine;

public class ReadCounter : MonoBehaviour
{
	public UIElement bg;
	public UITextField txt;

	public void UpdateCounterValue()
	{	
		int iCount = GetCount();
	
		txt.SetText( iCount.ToString() );
		SetVisible( iCount > 0 ); 
	}

	// override this class
	virtual protected int GetCount()
	{
		return 42;
	}
	
	protected void SetVisible( bool _visible )
	{	
		bg.enabled = _visible;
		bg.GetComponent<GUITexture>().enabled = _visible;
		txt.enabled = _visible;
			
		GUIText guitext = txt.GetComponent<GUIText>();
			
		// The GUIText is optional and is only toggled when present.
		if ( guitext != null )
		{
			guitext.enabled = _visible;
		}
		
		txt.gameObject.SetActive(_visible);
	}
	
}
