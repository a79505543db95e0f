/*
 * Stretches a GUITexture across the top of the screen. It does this either by setting the pixel
 * inset every frame or, with useOnGUI, by hiding the GUITexture and drawing its texture in OnGUI
 * at a UIElement's depth. The left and right padding are unscaled values that get multiplied by
 * UIScaleManager's scale.
 */
using UnityEngine;

public class BorderTexture : MonoBehaviour {

	public int zIndex;
	
	public bool useOnGUI = false;
	
	private UIElement uiElement;
	
	public float paddingXLeft;
	public float paddingXRight;
	
	// Use this for initialization
	protected void Start () {
		if ( useOnGUI )
		{
			uiElement = gameObject.AddComponent<UIElement>();
			uiElement.zIndex = zIndex;			
			GetComponent<GUITexture>().enabled = false;
		}
		
		// Calling Update right away places the texture before the first frame.
		Update();
	}
	
	protected void Update()
	{
		if ( !useOnGUI )
		{
			float scale = UIScaleManager.GetScale();
			float height = GetComponent<GUITexture>().texture.height * scale;
			
			// An inset y of Screen.height minus height pins the texture's top edge to the top of
			// the screen; the right padding is subtracted twice from the width.
			GetComponent<GUITexture>().pixelInset = new Rect(paddingXLeft * scale, Screen.height - height, Screen.width - paddingXRight * scale * 2.0f, height );
			
			// With zero scale, the inset alone sets the size, and z in the position sets the draw
			// order.
			transform.localScale = Vector3.zero;
			
			Vector3 pos = Vector3.zero;
			pos.z = zIndex;
			transform.localPosition = pos;
		}
	}
	
	protected void OnGUI()
	{
		if ( !useOnGUI ) return;
		
		float scale = UIScaleManager.GetScale();
		
		
		Vector2 pos = uiElement.GetAccumulatedPosition();
		
		Texture tex = GetComponent<GUITexture>().texture;
		
		Vector2 reality = new Vector2(0.0f,0.0f);
		if ( tex != null )
		{
			// hack to get things working for now
			reality.x = Screen.width / scale;
			reality.y = tex.height;
		}

		Rect realityRect = new Rect( pos.x, pos.y, reality.x - paddingXRight * 2.0f, reality.y );
				
		realityRect = UIScaleManager.ApplyScaleInfo(realityRect);
		
		// After scaling, x and y are overridden so the strip starts at the scaled left padding and
		// the top of the screen.
		realityRect.x = paddingXLeft * scale; // correct x position
		realityRect.y = 0;

						
		GUI.depth = 10000 - zIndex;
		
		GUI.DrawTexture( realityRect, tex );
	}
}
