/*
 * A serializable ambient sound zone made of a clip, a volume and rectangles; a point is inside the
 * zone if any of its rectangles contains it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AtmoSoundArea
{
	public List<Rect> rects;
	public AudioClip clip;
	public float volume = 1.0f;

	public bool Contains( Vector2 pos )
	{
		for ( int i=0; i < rects.Count; i++ )
		{
			if ( rects[i].Contains(pos) )
			{
				return true;		
			}
		}
		return false;
	}
}
