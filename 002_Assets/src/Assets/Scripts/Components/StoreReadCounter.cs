/*
 * Shows a badge with the number of available store items and hides it when the count is zero.
 * Enabling resets the cached count, hides the badge and reads the value at the end of the frame.
 * UpdateCounterValue redraws only when the count changes, and each change schedules another check
 * one minute later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoreReadCounter : MonoBehaviour
{
    public UIElement bg;
    public UITextField txt;

    private int count;

    protected void OnEnable()
    {
        // outdated cache -> invisible
        count = 0;
        SetVisible(false);

        // fetches value on next frame (buggy when not using coroutine)
        StartCoroutine(OnEnableDelayed());
    }

    IEnumerator OnEnableDelayed()
    {
        yield return new WaitForEndOfFrame();

        // update count now
        UpdateCounterValue();
    }


    public IEnumerator UpdateAfterMinute()
    {
        yield return new WaitForSeconds(60.0f);
        UpdateCounterValue();
    }


    // Use this for initialization
	protected void Start ()
    {
        UpdateCounterValue();
    }

    public void UpdateCounterValue()
    {
        int available = Store.IngameStore.numItemsAvailable;
        
        // An unchanged count returns without scheduling again, so the minute-by-minute checks stop
        // once the count stays the same.
        if (available == count)
        {
            return;
        }
        
        count = available;

        txt.SetText(count.ToString());
        
        // 0 = invisible
        SetVisible(count > 0);

        UnityEngine.Debug.Log("StoreReadCounter: UpdateCounterValue");
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(UpdateAfterMinute());
        }
    }

    protected void SetVisible(bool _visible)
    {
        bg.enabled = _visible;
        bg.GetComponent<GUITexture>().enabled = _visible;

        txt.enabled = _visible;
        GUIText guiTxt = txt.GetComponent<GUIText>();
        if (guiTxt != null)
        {
            guiTxt.enabled = _visible;
        }
        txt.gameObject.SetActive(_visible);
    }


}
