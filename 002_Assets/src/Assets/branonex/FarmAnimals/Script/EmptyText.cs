/*
 * Floating label that fades in or out and follows a point above this object on screen. Show(true)
 * enables the text and starts updating. Show(false) only clears show, so the running update fades
 * the text out and stops once the fade ends.
 */
using UnityEngine;

public class EmptyText : MonoBehaviour
{
    private UITextField textField;
    private UIElement uiElement;

    public float height = 0.8f;

    private bool show = false;

    /// <summary>
    /// Per-frame work runs only while true. It is set by Show(true) and cleared when a fade-out
    /// reaches 0.
    /// </summary>
    private bool update = false;
    private float fadeCounter = 0;
    /// <summary>
    /// At 4 per second, a full fade takes 0.25 seconds.
    /// </summary>
    private float fadeSpeed = 4;

    public void Awake()
    {
        uiElement = GetComponent<UIElement>();
        textField = GetComponent<UITextField>();
        textField.enabled = false;
        update = false;
        show = false;
    }

    public void Update()
    {
        if (update)
        {
            if (show)
            { // fade in

                if (fadeCounter < 1)
                {
                    // Alpha rises by fadeSpeed·deltaTime and is set to exactly 1 once it reaches
                    // or passes 1.
                    fadeCounter += fadeSpeed * Time.deltaTime;
                    textField.enabled = true;
                    if (fadeCounter >= 1)
                    {
                        textField.fontColor = new Color(1f, 1f, 1f, 1f);
                    }
                    else
                    {
                        textField.fontColor = new Color(1f, 1f, 1f, fadeCounter);
                    }
                }
            }
            else
            { // fade out
                if (fadeCounter > 0)
                {
                    fadeCounter -= fadeSpeed * Time.deltaTime;
                    // At 0 the text is disabled and updating stops until the next Show(true).
                    if (fadeCounter <= 0)
                    {
                        fadeCounter = 0;
                        textField.enabled = false;
                        update = false;
                    }
                    else
                    {
                        textField.fontColor = new Color(1f, 1f, 1f, fadeCounter);
                    }
                }
            }

            Vector3 wolrdPos = transform.position;
            wolrdPos.y += height;

            Vector3 screenPosition = Camera.main.WorldToScreenPoint(wolrdPos);

            Rect r = new Rect(screenPosition.x, screenPosition.y, 0, 0);
            // The screen point is converted back into unscaled UI coordinates before it positions
            // the element.
            r = UIScaleManager.ReverseApplyScaleInfo(r);

            screenPosition.x = r.x;
            screenPosition.y = r.y;

            // center
            screenPosition.x -= textField.dimension.x / 2;
            // Offsets by half the text size, so the label is centered on the point and not
            // anchored at its corner.
            screenPosition.y -= textField.dimension.y / 2;

            uiElement.position = new Vector2(screenPosition.x, screenPosition.y);

        }
    }

    public void Show(bool _show)
    {
        show = _show;
        if (_show)
        {
            textField.enabled = true;
            update = true;
        }
    }
}
