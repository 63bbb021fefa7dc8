/*
 * Debug overlay that shows the last rating-dialog result on a button and reopens the dialog
 * through the scene's RateMyApp when clicked.
 */
using UnityEngine;

public class RateMyAppPluginTester : MonoBehaviour
{
	private string message = "click to show rate popup";

	public void OnRateMyAppButtonResult(string _message)
	{
		message = _message;
	}

	protected void OnGUI()
	{
		if (!string.IsNullOrEmpty(message))
		{
			bool clicked = GUI.Button(new Rect(100, 200, 400, 50), "rate my app status: " + message);
			
			if (clicked)
			{
				RateMyApp rma = (RateMyApp)FindObjectOfType(typeof(RateMyApp));
				rma.ShowReviewPopup("RateMyAppPluginTester");
			}
		}
	}
}
