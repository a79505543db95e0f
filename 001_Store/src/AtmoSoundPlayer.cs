/*
 * Plays looping ambient sound that follows the main camera, crossfading between two child
 * AudioSources when the camera's x/z position enters a different sound area, and fires random
 * one-shot sounds at random intervals. Start builds the two sources unless sound is muted, and
 * SetActive must come after Start to start or stop playback. Each frame, Update counts down the
 * random-sound timer and, while a source is active, either advances a running crossfade or checks
 * for an area change. activeAtmo indexes the source now heard, and the other index receives the
 * next clip.
 */
using System.Collections.Generic;
using UnityEngine;

public class AtmoSoundPlayer : MonoBehaviour
{
	public AudioClip defaultAtmo;
	public float defaultAtmoVolume = 1.0f;
	
	public Vector2 TestPointOffset = Vector2.zero;
	
	public float FadeTime = 1.0f;
	public float GlobalAreaVolume = 1.0f;

	public List<AtmoSoundArea> soundAreas = new List<AtmoSoundArea>();

	public List<AudioClip> randomSounds = new List<AudioClip>();
	public float RandomSoundIntervalMin = 5.0f;
	public float RandomSoundIntervalMax = 10.0f;
	public float RandomSoundVolume = 1.0f;
	
	// atmo sound handling
	GameObject[] atmoObject = new GameObject[2];
	/// <summary>
	/// Target volume per source, before GlobalAreaVolume is applied during fades.
	/// </summary>
	float[] atmoVolume = new float[2];
	/// <summary>
	/// A value of -1 means inactive, and Update then skips all area handling.
	/// </summary>
	int activeAtmo = -1;
	
	/// <summary>
	/// Index into soundAreas of the area last chosen, or -1 for the default atmo.
	/// </summary>
	int currAtmoArea = -1;
	
	/// <summary>
	/// Seconds left until the next random sound; zero or below stops the countdown.
	/// </summary>
	float nextRandomSound;
	
	public static void SetEnabled( bool enabled ) 
	{
		// Acts on every player in the scene; any player that has not run Start logs an error
		// instead.
		AtmoSoundPlayer[] asps = (AtmoSoundPlayer[]) FindObjectsOfType( typeof(AtmoSoundPlayer) );
				
		for ( int i=0; i < asps.Length; ++i )
		{
			asps[i].SetActive( enabled );
		}
	}
	
	void Start()
	{	
		// When sound is muted at start, init stays false, so Update does nothing and SetActive
		// only logs an error.
		if (SoundOptions.m_IsSoundMuted)
		{
			return;
		}
		
		atmoObject[0] = new GameObject("_AtmoSound0");
		atmoObject[0].transform.parent = transform;
		atmoObject[0].AddComponent<AudioSource>();
		atmoObject[0].GetComponent<AudioSource>().loop = true;
		
		atmoObject[1] = new GameObject("_AtmoSound1");
		atmoObject[1].transform.parent = transform;
		atmoObject[1].AddComponent<AudioSource>();
		atmoObject[1].GetComponent<AudioSource>().loop = true;
		
		init = true;
	}
	
	bool init = false;
	
	public void SetActive( bool active )
	{	
		if (!init)
		{
			Debug.LogError("AtmoSoundPlayer: calling SetActive before Start - sounds cannot be activated");
			return;
		}
		
		if ( active )
		{
			nextRandomSound = GetNextRandomSoundInterval();
			
			// The default atmo starts on source 0 at defaultAtmoVolume straight away, with no
			// fade.
			atmoVolume[0] = defaultAtmoVolume;
			atmoObject[0].GetComponent<AudioSource>().clip = defaultAtmo;
			atmoObject[0].GetComponent<AudioSource>().volume = atmoVolume[0];
			atmoObject[0].GetComponent<AudioSource>().Play();
			
			activeAtmo = 0;
			// A currAtmoArea of -1 matches the default, so no crossfade starts while the camera
			// stays outside every area.
			currAtmoArea = -1;
		}
		else
		{
			nextRandomSound = -1.0f;
			
			atmoObject[0].GetComponent<AudioSource>().Stop();
			atmoObject[1].GetComponent<AudioSource>().Stop();
			
			activeAtmo = -1;
			currAtmoArea = -1;
			// Clearing the fade time keeps a crossfade cut off here from resuming after
			// reactivation.
			fadeTimeLeft = 0.0f;
		}
	}
	
	void Update()
	{	
		if (!init)
		{
			return;
		}
		
		if ( nextRandomSound > 0.0f )
		{
			nextRandomSound -= Time.deltaTime;
			
			if ( nextRandomSound <= 0.0f )
			{
				PlayRandomSound();
			}
		}
		
		if ( activeAtmo != -1 )
		{
			// A new area is only looked for once the current crossfade has finished.
			if ( fadeTimeLeft > 0.0f ) UpdateAtmoAreaFading();
			else UpdateAtmoAreas();			
		}
	}
	
	float GetNextRandomSoundInterval()
	{
		return Random.Range(RandomSoundIntervalMin, RandomSoundIntervalMax);
	}
	
	void PlayRandomSound()
	{
		if ( randomSounds.Count == 0 )
		{
			return;
		}
		
		int soundIndex = Random.Range( 0, randomSounds.Count );
		
		AudioClip sound = randomSounds[ soundIndex ];
		
		AudioSource.PlayClipAtPoint( sound, Camera.main.transform.position, RandomSoundVolume );
		
		// The next wait counts from the end of the chosen clip: a 2 s clip with a 5 to 10 s range
		// gives 7 to 12 s.
		nextRandomSound = sound.length + GetNextRandomSoundInterval();
	}
	
	void OnDrawGizmosSelected()
	{
		foreach ( AtmoSoundArea area in this.soundAreas )
		{
			foreach ( Rect rect in area.rects )
			{
				// The rect's y maps to world z for the gizmo, matching how UpdateAtmoAreas tests
				// the camera's x and z.
				Vector3 center = new Vector3( rect.center.x, 0.0f, rect.center.y );
				Vector3 size = new Vector3( rect.width, 10.0f, rect.height );
				
				Gizmos.DrawWireCube( center, size );			
			}
		}
		
		// test ray
		if ( Camera.main != null )
		{
			Vector3 camPos = Camera.main.transform.position;
			camPos.x += TestPointOffset.x;
			camPos.y = 0.0f;
			camPos.z += TestPointOffset.y;
			Gizmos.DrawLine( camPos, camPos + 10.0f * Vector3.up );
		}
	}
	
	void UpdateAtmoAreas()
	{
		// find sound area
		Vector2 camPos = Vector2.zero;
		camPos.x = Camera.main.transform.position.x + TestPointOffset.x;
		camPos.y = Camera.main.transform.position.z + TestPointOffset.y;

		int atmoArea = -1;
		
		// Where areas overlap, the first one in list order wins.
		for ( int i=0; i < soundAreas.Count; i++ )
		{
			if ( soundAreas[i].Contains(camPos) )
			{
				atmoArea = i;
				break;
			}
		}
		
		if ( currAtmoArea == atmoArea )
		{
			// no change
			return;
		}
		
		// start new sound
		int newAtmo = (activeAtmo == 0) ? 1 : 0;

		AudioClip newClip;
		
		if ( atmoArea == -1 )
		{
			newClip = defaultAtmo;
			atmoVolume[newAtmo] = defaultAtmoVolume;
		}
		else
		{
			newClip = soundAreas[atmoArea].clip;
			atmoVolume[newAtmo] = soundAreas[atmoArea].volume;
		}
		
		atmoObject[newAtmo].GetComponent<AudioSource>().clip = newClip;
		atmoObject[newAtmo].GetComponent<AudioSource>().volume = 0.0f;
		atmoObject[newAtmo].GetComponent<AudioSource>().Play();
		
		Debug.Log( string.Format("AtmoArea: {0} -> {1})", currAtmoArea, atmoArea) );
		
		currAtmoArea = atmoArea;		
	
		fadeTimeLeft = FadeTime;
	}
	
	float fadeTimeLeft;
	
	void UpdateAtmoAreaFading()
	{
		// t runs from 1 down to 0 over FadeTime. With FadeTime 1 and 0.25 s left, the old source
		// plays at 25% and the new one at 75% of their scaled volumes.
		float t = fadeTimeLeft / FadeTime;
		int newAtmo = (activeAtmo == 0) ? 1 : 0;
	
		atmoObject[activeAtmo].GetComponent<AudioSource>().volume = t * GlobalAreaVolume * atmoVolume[activeAtmo];
		atmoObject[newAtmo].GetComponent<AudioSource>().volume = (1.0f-t) * GlobalAreaVolume * atmoVolume[newAtmo];
		
		fadeTimeLeft -= Time.deltaTime;
				
		// Once the fade runs out, the old source stops and activeAtmo swaps to the new source at
		// its full scaled volume.
		if ( fadeTimeLeft < 0.0f )
		{			
			atmoObject[activeAtmo].GetComponent<AudioSource>().volume = 0.0f;			
			atmoObject[activeAtmo].GetComponent<AudioSource>().Stop();
			
			activeAtmo = (activeAtmo==0) ? 1 : 0;
			atmoObject[activeAtmo].GetComponent<AudioSource>().volume = (GlobalAreaVolume * atmoVolume[activeAtmo]);
		}
	}
}
