/*
 * Shows the store button only while the tutorial is inactive and the store reports at least one
 * available item, rechecking on start, on enable and on request.
 */
using UnityEngine;

public class IngameStoreButton : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
        UpdateVisibility(Game.GetTutorial().IsActive());
	}

    public void UpdateVisibility(bool _tutorialActive)
    {
        gameObject.SetActive(!_tutorialActive && Store.IngameStore.numItemsAvailable > 0);
    }

    public void OnEnable()
    {
        UpdateVisibility(Game.GetTutorial().IsActive());
    }
}
