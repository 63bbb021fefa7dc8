/*
 * Toggleable 3D sound switch. Clicking requests camera focus; on focus it silences every other
 * MuteButton3D in the scene and flips its own sound, swapping the on and off graphics. Enabling or
 * disabling the component always resets it to off.
 */
using UnityEngine;

public class MuteButton3D : MonoBehaviour, IFocusHandler 
{
	public GameObject gfxSoundOn;
	public GameObject gfxSoundOff;
	public AudioSource sound;

	private bool soundOn;
	
	public void OnEnable()
	{
		SetEnabled(false);
	}
	
	public void OnDisable()
	{
		SetEnabled(false);
		if(gfxSoundOff != null)
		{
			// While the component is disabled, the off graphic is hidden as well.
			Utils.SetActiveRecursively(gfxSoundOff.gameObject, false);
		}
	}
	
	public void OnUserClick()
	{
		FocusManager.RequestFocus(this, FocusPriority.CameraItem);
	}
	
	public void OnGetFocus()
	{
		FocusManager.ReleaseFocus(this);
		DisalbeAllOthers();
		// soundOn holds the last state that was set, so this flips it.
		SetEnabled(!soundOn);
		SoundPlayer.Instance.Play(ESound.MuteButton);
	}
	
	public void SetEnabled(bool _enabled)
	{	
		soundOn = _enabled;
		if(_enabled && sound != null)
		{
			sound.Play();
		}
		else if(sound != null)
		{
			sound.Stop();
		}
		
		if(gfxSoundOn != null)
		{
			Utils.SetActiveRecursively(gfxSoundOn.gameObject, _enabled);
		}
		
		if(gfxSoundOff != null)
		{
			Utils.SetActiveRecursively(gfxSoundOff.gameObject, !_enabled);
		}
	}
	
	private void DisalbeAllOthers()
	{
		MuteButton3D[] mute = (MuteButton3D[])FindObjectsOfType(typeof(MuteButton3D));
		for(int i = 0; i < mute.Length; i++)
		{
			if(mute[i] == this)
			{
				continue;
			}
			mute[i].SetEnabled(false);
		}
	}
	
}
