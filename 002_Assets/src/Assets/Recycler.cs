/*
 * Shows an interstitial ad from OnTargetLost, but only if showIntertitialOnLeave is set.
 */
using UnityEngine;

public class Recycler : MonoBehaviour 
{
	public bool showIntertitialOnLeave;
	
	public void OnTargetLost()
	{
		if(showIntertitialOnLeave)
		{
			AdmobWrapper.ShowIntertitial();
		}
	}	
}
