using UnityEngine;

public class IngameStoreButton : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
        Test(Game.GetTutorial().IsActive());
	}

    public void Test(bool _tutorialActive)
    {
        gameObject.SetActive(!_tutorialActive && Store.IngameStore.numItemsAvailable > 0);
    }

    public void OnEnable()
    {
        Test(Game.GetTutorial().IsActive());
    }
}
