/*
 * Shows the number from GetCount in a text field, and hides the background and the text when the
 * number is zero or less.
 */
using UnityEngine;

public class ReadCounter : MonoBehaviour 
{
	public UIElement bg;
	public UITextField txt;
	
	public void UpdateCounterValue()
	{
		int count = GetCount();
		txt.SetText(count.ToString());
		
		SetVisible(count > 0);
	}
	
	protected virtual int GetCount()
	{
		return 42;
	}

	protected void SetVisible(bool _visible)
	{
		bg.enabled = _visible;
		// Both the UIElement and its GUITexture are switched; the GUIText is optional and is only
		// switched if present.
		bg.GetComponent<GUITexture>().enabled = _visible;
		txt.enabled = _visible;
		GUIText gtxt = txt.GetComponent<GUIText>();
		if(gtxt != null)
		{
			gtxt.enabled = _visible;
		}
		txt.gameObject.SetActive(_visible);
	}
}
