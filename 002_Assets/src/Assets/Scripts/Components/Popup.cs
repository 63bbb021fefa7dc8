/*
 * Carries the per-popup flags MenuController reads when opening and closing, and switches off
 * blocking rects so a popup awaiting destruction no longer catches input.
 */
using UnityEngine;

public class Popup : MonoBehaviour
{
    public PopupType type;
    public bool pauseOnOpen;
    public bool pauseOnClose;
    public bool hideIngameMenuWhenOpen;

    public void DisableBlockingRects()
    {
        // also works on inactive child objects
        UIBlockingRect[] rects = gameObject.GetComponentsInChildren<UIBlockingRect>(true);
        for (int i = 0; i < rects.Length; i++)
        {
            rects[i].enabled = false;
        }
    }
}
