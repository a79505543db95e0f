/*
 * Each frame sets a horizontal delta from device tilt times sensitivity. Holding an arrow key
 * replaces it with ±0.1; otherwise it is scaled by 0.9, so a tilt of 0.5 gives 0.045.
 */
using UnityEngine;

public class AccelerometerAxis : MonoBehaviour, IInputAxis 
{
	private Vector2 delta = new Vector2(0,0);
	public static int bugfixMultiplier = 1;
	public float sensitivity = 0.1f;
	
	public Vector2 GetDelta()
	{
		return delta;
	}
	
	protected void Update ()
	{
		delta.x = Input.acceleration.x * sensitivity ;
		
		if( Input.GetKey( KeyCode.LeftArrow ) )
		{
			delta.x = -0.1f;
		}
		else if( Input.GetKey( KeyCode.RightArrow ) )
		{
			delta.x = 0.1f;
		}
		else
		{
			delta *= 0.9f;
		}
	}
}
