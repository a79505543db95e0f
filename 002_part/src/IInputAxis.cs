/*
 * Lets any input source report a two-dimensional movement delta through GetDelta.
 */
using UnityEngine;

public interface IInputAxis
{
	Vector2 GetDelta(); 
}
