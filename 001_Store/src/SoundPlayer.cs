using System.Collections.Generic;
using UnityEngine;

public class SoundPlayer : MonoBehaviour 
{
	[System.Serializable]
	public class Sound
	{
		public ESound name;
		public AudioClip clip;
		public float volume = 1.0f;
	}

	// container for a sound atom - used in the clip lists
	private class AudioClipEx
	{
		public AudioClip clip = null;
		public float volume = 1.0f;
		
		public AudioClipEx( AudioClip clip, float volume )
		{
			this.clip = clip;
			this.volume = volume;
		}
	}

	private bool m_Muted;
	
	public List<Sound> sounds;

	// a list can store multiple clips per sound - a random one will be
	// selected for playing
	private List<AudioClipEx>[] clips;
	
	// sort of instance for easy access / only 1 can exist!
	private static SoundPlayer instance;
	
	public static SoundPlayer Instance
	{
		get
		{
			if ( null == instance )
			{
				instance = FindObjectOfType(typeof(SoundPlayer)) as SoundPlayer;
			}
			
			return instance;
		}
	}

	void Start()
	{
		// init clips array
		int audioClipCount = (int)ESound.COUNT;
		// The array has 12 slots indexed by ESound value, so any enum value of 12 or more throws
		// here.
		clips = new List<AudioClipEx>[audioClipCount];
		
		foreach ( Sound sound in sounds )
		{
			int index = (int)sound.name;
			
			if ( clips[index] == null )
			{
				clips[index] = new List<AudioClipEx>();
			}
			
			// Several entries with the same name build a pool, and Play picks one clip from it at
			// random.
			clips[index].Add( new AudioClipEx( sound.clip, sound.volume ) );
		}
	}
	
	public void Play( ESound sound ) 
	{	
		if (m_Muted)
		{
			return;
		}

		if ( clips == null )
		{
			Debug.LogWarning("SoundPlayer not initialized when play " + sound.ToString() );
			return;
		}
		
		int soundIndex = (int)sound;
		
		// Plays at the player's own position, but Play routes every sound through the main
		// camera's source.
		Play( clips[soundIndex], transform.position );
	}
	
	public void Play( ESound sound, Vector3 position ) 
	{
		if (m_Muted)
		{
			return;
		}
		if ( clips == null )
		{
			Debug.LogWarning("SoundPlayer not initialized when play " + sound.ToString() );
			return;
		}
	    	int soundIndex = (int)sound;
		Play( clips[soundIndex], position );
	}
	
	private void Play( List<AudioClipEx> clipList, Vector3 position )
	{
		if (m_Muted)
		{
			return;
		}
		if ( clipList != null && clipList.Count > 0 )
		{
			int random = (clipList.Count > 1) ? Random.Range(0,clipList.Count) : 0;
			AudioClipEx clipEx = clipList[random];
			if ( clipEx != null && clipEx.clip != null)
			{
				// hack: force real time for audio - we assume the player is 
				// restricted by the overall FPS
				float oldTimeScale = Time.timeScale;
				Time.timeScale = 1.0f;
				AudioSource aSource = Camera.main.gameObject.GetComponent<AudioSource>();
				if( aSource == null)
				{
					// Sounds play from an AudioSource on the main camera, which is added on first
					// use.
					aSource = Camera.main.gameObject.AddComponent<AudioSource>();
				}
				aSource.PlayOneShot(clipEx.clip, clipEx.volume);
				Time.timeScale = oldTimeScale;
			}
		}
		else Debug.LogError("cannot play sound (list is null or empty?)");
	}
	
	public void Mute(bool _mute)
	{
		m_Muted = _mute;
	}
}
