/*
 * Calls UpdateVisibility at Start and once in the first Update after each OnEnable; the method
 * body does nothing.
 */
using UnityEngine;

public class UIMenu : MonoBehaviour
{
	private bool updateThisFrame = false;

	// Use this for initialization
	protected void Start ()
	{
		UpdateVisibility();
	}
	
	protected void OnEnable ()
	{
		updateThisFrame = true;
	}	
	
	protected void Update ()
	{		
		if(updateThisFrame)
		{
			updateThisFrame = false;

			UpdateVisibility();
		}
	}

	private void UpdateVisibility()
	{
	}
}
