/*
 * Covers the whole screen with a solid color taken from a 16x16 texture filled with it. The
 * texture is shown either through an added GUITexture or drawn in OnGUI. LateUpdate refills the
 * texture whenever color differs from the last color applied.
 */
using UnityEngine;

public class FullscreenRect : MonoBehaviour {

	public Color32 color;
	public bool useOnGUI;
	
	private Color32 currentColor;
	
	private Texture2D tex;
	private GUITexture guitex;
	private UIElement uiElement;
	
	// Use this for initialization
	protected void Awake () 
	{
		uiElement = GetComponent<UIElement>();
		
		tex = new Texture2D(16,16);
		ApplyColor();
	
		if ( !useOnGUI )
		{
			// Zero x/y scale leaves the size to pixelInset, which LateUpdate resets each frame so
			// it follows the screen resolution.
			transform.localScale = new Vector3(0,0,1);
	
			guitex = gameObject.AddComponent<GUITexture>();
			guitex.texture = tex;
		}
	}
	
	protected void OnDestroy()
	{
		// The texture is created by this component in Awake, so it is destroyed along with it.
		Destroy(tex);
	}
	
	public void ApplyColor()
	{
		currentColor = color;
		
		for ( int x=0; x < tex.width; x++ )
		{
			for ( int y=0; y < tex.height; y++ )
			{
				tex.SetPixel( x, y, color );
			}
		}
		
		tex.Apply();
	}
	
	
	protected void LateUpdate () 
	{
		if ( !BrinozaUtils.AreColorsEqual( color, currentColor ) )
		{
			ApplyColor();
		}

		if ( !useOnGUI )
		{
			guitex.pixelInset = new Rect(0, 0, Screen.width, Screen.height);
		}
	}
	
	protected void OnGUI()
	{
		if ( !useOnGUI ) return;
		
		Rect rect = new Rect(0, 0, Screen.width, Screen.height);
		
		GUI.depth = 10000 - uiElement.zIndex;
		
		GUI.DrawTexture( rect, tex );
	}
}
