/*
 * Plays a looping music clip on a child AudioSource created in Awake and fades its volume between
 * 0 and 1 over 1.3 seconds. FadeIn and FadeOut set the fade direction and make sure playback is
 * running. Update moves the fade each frame and stops the source once a fade-out reaches silence,
 * and Mute stops or restarts playback. The clip must be set before Awake, because every other
 * method uses the child source it creates.
 */
using UnityEngine;

public class MusicTheme : MonoBehaviour
{
	public AudioClip music;
	private GameObject musicObject;
	private float fadeTime = 1.3f;
	private float fadeCurrent;
	private float fadeDirection = 0.0f; // -1 .. fading out, 1 .. fading in
	private bool m_Muted;
	
	protected void Awake()
	{
		// m_Muted is still false at this point, so only a missing clip skips creating the source.
		if ( music != null && (null == musicObject) && !m_Muted)
		{
			musicObject = new GameObject("_MainMenuMusic");
			musicObject.transform.parent = transform;
			musicObject.AddComponent<AudioSource>();
			musicObject.GetComponent<AudioSource>().loop = true;
			musicObject.GetComponent<AudioSource>().clip = music;
		}
	}
	
	private void EnsurePlaying()
	{
		if ( !musicObject.GetComponent<AudioSource>().isPlaying && !m_Muted)
		{	
			musicObject.GetComponent<AudioSource>().Play();
		}
	}
	
	public void FadeIn()
	{
		if ( fadeDirection == 1.0f )
		{
			Debug.LogWarning( "already fading into the correct direction (in)" );
			return;	
		}
		
		// Fading in always restarts from silence, even when a fade-out is halfway done.
		fadeCurrent = 0.0f;
		
		fadeDirection = 1.0f;

		EnsurePlaying();
	}
	
	public void FadeOut()
	{		
		if ( fadeDirection == -1.0f )
		{
			Debug.LogWarning( "already fading into the correct direction (out)" );
			return;
		}
		
		// Fading out always starts from full volume, whatever the current level is.
		fadeCurrent = fadeTime;
		
		fadeDirection = -1.0f;
		
		EnsurePlaying();
	}
	
	protected void Update()
	{
		// deltaTime is scaled, so the fade pauses while the game is paused. The clamp keeps
		// fadeCurrent between 0 and 1.3 seconds.
		fadeCurrent += Time.deltaTime * fadeDirection;
		
		fadeCurrent = Mathf.Clamp( fadeCurrent, 0.0f, fadeTime );
		
		// For example, a fadeCurrent of 0.65 gives a volume of 0.5.
		musicObject.GetComponent<AudioSource>().volume = fadeCurrent / fadeTime;
		
		if ( fadeDirection == -1.0f )
		{
			if ( musicObject.GetComponent<AudioSource>().volume == 0.0f )
			{
				musicObject.GetComponent<AudioSource>().Stop();
			}
		}
	}
	
	public void Mute(bool _mute)
	{
		// Unmuting restarts playback at whatever volume the fade left.
		m_Muted = _mute;
		
		if ( m_Muted )
		{
			musicObject.GetComponent<AudioSource>().Stop();
		}
		else
		{
			musicObject.GetComponent<AudioSource>().Play();
		}
	}
}
