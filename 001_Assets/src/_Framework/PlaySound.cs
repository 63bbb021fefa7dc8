using UnityEngine;

// plays a sound for the animation queue instead of its audiosource
public delegate void PlaySound(AudioClip _clip, float _volume);
