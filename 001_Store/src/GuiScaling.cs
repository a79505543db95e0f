/*
 * Computes, once at startup, a single uniform factor that fits a 1024x768 reference layout onto
 * the screen in landscape orientation, and publishes the real and scaled sizes, rectangles and a
 * GUI matrix as static properties. Other GUI code draws in scaled coordinates between
 * SetScaling(true) and SetScaling(false), and converts touch positions back with
 * IsFingerInScaledRect. All values are zero until the first instance's Awake has run.
 */
using UnityEngine;

public class GuiScaling : MonoBehaviour 
{	
	private static GuiScaling instance;
	
	/// <summary>
	/// real resolutionwidth
	/// </summary>
	public static float realWidth { get; protected set; }

	/// <summary>
	/// real resolutionheight
	/// </summary>
	public static float realHeight { get; protected set; }
	
	/// <summary>
	/// real screen as rect
	/// </summary>
	public static Rect realScreenRect { get; protected set; }
	
	/// <summary>
	/// diagonal
	/// </summary>
	public static float realDiagonal { get; protected set; }
	
	/// <summary>
	/// scaled resolutionwidth
	/// </summary>
	public static float scaledWidth { get; protected set; }
	
	/// <summary>
	/// scaled resolutionheight
	/// </summary>
	public static float scaledHeight { get; protected set; }
	
	/// <summary>
	/// scaled diagonal
	/// </summary>
	public static float scaledDiagonal { get; protected set; }
	
	public static Rect scaledScreenRect { get; protected set; }
	
	public static Rect scaledScreenSquare { get; protected set; }

	public static float factor { get; protected set; }
	
	public static Matrix4x4 matrix { get; protected set; }
	
	//---------------------------------------------------------------------
	public void Awake () 
	{
		// A later copy removes only itself, so the values computed by the first instance stay in
		// place.
		if(instance != null)
		{
			Destroy(this);
			return;
		}
		
		instance = this;
		
		// The larger screen dimension is always used as the width, so a portrait-reported screen
		// still yields landscape values.
		if( Screen.width > Screen.height )
		{
			realWidth = Screen.width;
			realHeight = Screen.height;
		}
		else
		{
			realWidth = Screen.height;
			realHeight = Screen.width;
		}
		
		// The smaller of the two ratios is taken so the whole 1024x768 area fits. For 1920x1080:
		// 1080/768 = 1.406 and 1920/1024 = 1.875, so factor is 1.406, giving scaledWidth 1365.3
		// and scaledHeight 768.
		factor = ( realHeight / 768f <= realWidth / 1024f ) ? realHeight / 768f : realWidth / 1024f;
		
		scaledWidth = realWidth / factor;
		scaledHeight = realHeight / factor;
				
		matrix = Matrix4x4.TRS( Vector3.zero, Quaternion.identity, new Vector3( factor, factor, 1.0f ));

		scaledScreenRect = new Rect(0f, 0f, scaledWidth, scaledHeight);
		// A square with the scaled height as its side, centered horizontally; with a 1365.3x768
		// scaled screen its x is 298.7.
		scaledScreenSquare = new Rect((scaledWidth - scaledHeight) * 0.5f, 0f, scaledHeight, scaledHeight);
		
		scaledDiagonal = Mathf.Sqrt(scaledWidth * scaledWidth + scaledHeight * scaledHeight);
 		realDiagonal = Mathf.Sqrt(realWidth * realWidth + realHeight * realHeight);
		
		realScreenRect = new Rect(0f, 0f, realWidth, realHeight);
 	}

    public static bool IsFingerInScaledRect(Vector2 _pos, Rect _rect)
    {
        return IsFingerInScaledRect(_pos, _rect, false);
    }

    public static bool IsFingerInScaledRect(Vector2 _pos, Rect _rect, bool _invertY) {
		// Touch y counts from the bottom while GUI y counts from the top, so y is flipped against
		// realHeight before both axes are divided by factor and made relative to the rect; edges
		// count as inside.
		Vector2 pos = new Vector2(_pos.x  / factor - _rect.x, (realHeight - _pos.y) / factor - _rect.y );
		Debug.Log("Finger in Rect: " + _rect.x + " " + _rect.y +  " " + pos.x + " " + pos.y + " ");
		if( pos.x < 0 || pos.x > _rect.width) {
			return false;
		}
		if( pos.y < 0 || pos.y > _rect.height) {
			return false;
		}
		return true;
	}

	public static void SetScaling(bool _set)
	{
		GUI.matrix = (_set) ? matrix : Matrix4x4.identity;
	}
	
	/// <summary>
	/// A zero or negative size selects the full scaled size, and a zero or negative position
	/// centers the rect on that axis.
	/// </summary>
	public static Rect CreateRectScaled(float _x, float _y, float _width, float _height)
	{
		Rect rect = new Rect();
		rect.width = (_width > 0) ? _width : scaledWidth;
		rect.height = (_height > 0) ? _height : scaledHeight;
		rect.x = (_x > 0) ? _x : (scaledWidth - rect.width) * 0.5f;
		rect.y = (_y > 0) ? _y : (scaledHeight - rect.height) * 0.5f;
		return rect;
	}
}
