using UnityEngine;

[RequireComponent(typeof(UIElement))]
public class UIProgressBar : MonoBehaviour, ILateUIUpdate
{
    public float fill = 1f;

    // runs after the ui element has placed the full texture
    public void LateUIUpdate()
    {
        GUITexture gfx = GetComponent<GUITexture>();
        if(gfx == null)
        {
            return;
        }

        Rect rect = gfx.pixelInset;
        rect.width *= Mathf.Clamp01(fill);
        gfx.pixelInset = rect;
    }
}
