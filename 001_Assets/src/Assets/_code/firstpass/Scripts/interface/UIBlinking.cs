/*
 * Switches blinkingObject on and off every blinkTime seconds while blinking is true, and holds it
 * on otherwise; OnEnable applies this at once.
 */
using UnityEngine;

public class UIBlinking : MonoBehaviour
{
	public GameObject blinkingObject;
	public bool isEnabled = true;
	public float blinkTime = 0.5f;
	public bool blinking = false;
	
	private float accMs = 0.0f;
	
	public void OnEnable()
	{
		LateUpdate();
	}
	
	public void LateUpdate ()
	{
		if(blinking == true)
		{
			accMs += Time.deltaTime;	
			if(accMs > blinkTime)
			{
				accMs = 0.0f;
				SetEnabled(!isEnabled);
			}
		}
		else
		{
			SetEnabled(true);
		}
	}
	
	private void SetEnabled(bool _enabled)
	{
		isEnabled = _enabled;
		blinkingObject.SetActive (_enabled);
	}
}
