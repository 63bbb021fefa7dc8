/*
 * Plays a looping music clip on a child AudioSource and fades it in or out over fadeTime. FadeIn
 * and FadeOut set a direction, and Update moves the level by that direction each frame and stops
 * the source once a fade-out reaches silence.
 */
using UnityEngine;

public class MusicTheme : MonoBehaviour
{
	private GameObject musicObject;
	public AudioClip music;
	private float fadeCurrent;
	/// <summary>
	/// 1 fades in, -1 fades out, and the initial 0 leaves the level unchanged.
	/// </summary>
	private float fadeDirection;
	private float fadeTime = 1.3f;
	
	public bool playInEditor = false;

	protected void Awake()
	{
		// With no clip assigned, no child is created, and Update returns early.
		if(music != null && null == musicObject)
		{
			musicObject = new GameObject("_MainMenuMusic");
			musicObject.transform.parent = transform;
			musicObject.gameObject.AddComponent<AudioSource>();
			musicObject.GetComponent<AudioSource>().loop = true;
			musicObject.GetComponent<AudioSource>().clip = music;
		}
	}

	private void EnsurePlaying()
	{
		if (musicObject != null && !musicObject.GetComponent<AudioSource>().isPlaying)
		{
			musicObject.GetComponent<AudioSource>().Play();
		}
	}

	public void FadeIn()
	{
		if(fadeDirection == 1)
		{
			Debug.LogWarning("already fading into the correct direction (in)");
			return;
		}
		// The fade always restarts from silence, even in the middle of a fade-out.
		fadeCurrent = 0;
		fadeDirection = 1;
		EnsurePlaying();
	}
	
	public void FadeOut()
	{
		if(fadeDirection == -1)
		{
			Debug.LogWarning("already fading into the correct direction (out)");
			return;
		}
		// Music that is not playing starts from 0, so Update stops it again at once.
		fadeCurrent = musicObject != null && musicObject.GetComponent<AudioSource>().isPlaying ? fadeTime : 0;
		fadeDirection = -1;
		EnsurePlaying();
	}

	protected void Update()
	{
		if (musicObject == null)
		{
			return;
		}

		// In the editor, music is stopped unless playInEditor is set.
		if (!playInEditor && Application.isEditor)
		{
			if (musicObject.GetComponent<AudioSource>().isPlaying)
			{
				musicObject.GetComponent<AudioSource>().Stop();
			}
			return;
		}
		
		fadeCurrent += Time.deltaTime * fadeDirection;
		fadeCurrent = Mathf.Clamp(fadeCurrent, 0, fadeTime);
		// With fadeTime 1.3, 0.65 s into a fade-in gives a volume of 0.5.
		musicObject.GetComponent<AudioSource>().volume = fadeCurrent / fadeTime;

		if(fadeDirection == -1 && musicObject.GetComponent<AudioSource>().volume == 0)
		{
			musicObject.GetComponent<AudioSource>().Stop();
		}
	}
}
