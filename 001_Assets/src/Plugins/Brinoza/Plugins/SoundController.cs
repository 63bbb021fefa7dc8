/*
 * Plays short sound effects chosen by ESound. Start groups the inspector list into one list of
 * variants for each enum value, and each Play picks a random variant. A variant plays as a
 * one-shot on the shared AudioSource, or at a world position. Instance finds the object lazily.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundPlayer : MonoBehaviour
{
	[Serializable]
	public class Sound
	{
		public ESound name;
		public AudioClip clip;
		public float volume = 1;
	}

	private class AudioClipEx
	{
		public AudioClipEx(AudioClip clip, float volume)
		{
			this.clip = clip;
			this.volume = volume;
		}
		
		public AudioClip clip;
		public float volume;
	}

	public List<Sound> sounds;
	/// <summary>
	/// Indexed by the int value of ESound, so the enum values must run from 0 to count - 1; values
	/// with no sounds stay null.
	/// </summary>
	private List<AudioClipEx>[] clips;
	
	private static SoundPlayer instance;
	/// <summary>
	/// Static and shared: it holds the AudioSource of whichever instance ran Start last.
	/// </summary>
	private static AudioSource audioSource;

	public static SoundPlayer Instance
	{
		get
		{
			if (null == instance)
			{
				instance = (SoundPlayer)FindObjectOfType(typeof(SoundPlayer));
			}
			
			return instance;
		}
	}

	void Start()
	{
		audioSource = GetComponent<AudioSource>();
		// Play checks whether this array is null to tell that Start has not run yet.
		clips = new List<AudioClipEx>[Enum.GetValues(typeof(ESound)).Length];
		foreach (Sound sound in sounds)
		{
			int index = (int)sound.name;
			if (clips[index] == null)
			{
				clips[index] = new List<AudioClipEx>();
			}
			clips[index].Add(new AudioClipEx(sound.clip, sound.volume));
		}
	}
	
	public void Play(ESound sound)
	{
		if (clips == null) {
			Debug.LogWarning("SoundPlayer not initialized when play " + sound);
			return;
		}
		int soundIndex = (int)sound;
		// Using transform.position makes the private Play choose the non-positional one-shot path.
		Play(clips[soundIndex], transform.position);
	}

	public void Play(ESound sound, Vector3 position)
	{
		if (clips == null) {
			Debug.LogWarning("SoundPlayer not initialized when play " + sound);
			return;
		}
		int soundIndex = (int)sound;
		Play(clips[soundIndex], position);
	}
	
	private void Play(List<AudioClipEx> clipList, Vector3 position)
	{
		if(clipList != null && clipList.Count > 0)
		{
			int activeAudioClip = clipList.Count > 1 ? UnityEngine.Random.Range(0, clipList.Count) : 0;
			AudioClipEx activeAudio = clipList[activeAudioClip];
			if(activeAudio != null && activeAudio.clip != null)
			{
				float origTimeScale = Time.timeScale;
				// timeScale is set to 1 for the play call and then restored to its previous value.
				Time.timeScale = 1;
				// A position equal to this object's position plays through its own AudioSource;
				// any other position uses PlayClipAtPoint. Volume is scaled by 0.8, so a volume of
				// 1 plays at 0.8.
				if(position == transform.position)
					audioSource.PlayOneShot(activeAudio.clip, activeAudio.volume * 0.8f);
				else
					AudioSource.PlayClipAtPoint(activeAudio.clip, position, activeAudio.volume * 0.8f);
				Time.timeScale = origTimeScale;
			}
		}
		else
		{
			Debug.LogError("cannot play sound (list is null or empty?)");
		}
	}
}
