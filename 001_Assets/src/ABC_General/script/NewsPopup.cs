/*
 * Shows a popup at most showCount times per id, counting showings in PlayerPrefs under that id,
 * and plays show and hide through Animator triggers. OnHideComplete runs after the hide animation:
 * it calls the stored callback and deactivates the object. A static flag shared by all instances
 * reports whether a popup is up.
 */
using UnityEngine;

public delegate void OnNewPopupHideDelegate();
public class NewsPopup : MonoBehaviour
{
    public string id;
    public int showCount;
    public bool forceInEditor = false;
    private OnNewPopupHideDelegate callback = null;
    private static bool show = false;

    public bool Show(OnNewPopupHideDelegate _callback)
    {
        int timesShown = 0;
        if (PlayerPrefs.HasKey(id))
        {
            timesShown = PlayerPrefs.GetInt(id);
        }
        // With no saved key the count starts at 0, so showCount 2 allows two showings and
        // showCount 0 allows none.
        show = (timesShown < showCount);            

        if (show)
        {
            Animator _animator = GetComponent<Animator>();
            gameObject.SetActive(true);
            callback = _callback;
            _animator.SetTrigger("show");
            PlayerPrefs.SetInt(id, ++timesShown);
            return true;
        }
        return false;
    }

    public void OnClose()
    {
        Animator _animator = GetComponent<Animator>();
        _animator.SetTrigger("hide");
    }

    public void OnHideComplete()
    {
        if (callback != null)
        {
            callback();
        }
        show = false;
        gameObject.SetActive(false);
    }

    public static bool IsVisible()
    {
        return show;
    }
}
