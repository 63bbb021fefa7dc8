/*
 * Keeps its object switched off whenever something enables it, until SetReallyActive(true) allows
 * it and activates the object through Utils.SetActiveRecursively.
 */
using UnityEngine;

public class StayInactive : MonoBehaviour
{
    public bool reallyActive = false;

    // switches itself off again when activated from outside
    protected void OnEnable()
    {
        if(reallyActive == false)
        {
            gameObject.SetActive(false);
        }
    }

    public void SetReallyActive(bool _active)
    {
        reallyActive = _active;
        Utils.SetActiveRecursively(gameObject, _active);
    }
}
