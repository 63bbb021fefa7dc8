/*
 * Maps a fixed 1024×768 design space onto the screen at the largest uniform scale that fits,
 * centers it with margins, and converts rects both ways.
 */
using UnityEngine;

public static class UIScaleManager
{
    private static Vector2 targetSize = new Vector2(1024, 768);

    public static Vector2 GetTargetScreenSize()
    {
        return targetSize;
    }

    public static float GetScale()
    {
        float w = Screen.width / targetSize.x;
        float h = Screen.height / targetSize.y;
        // At 2048×1536 both ratios are 2, so the scale is 2. At 1280×720 it is min(1.25, 0.9375) =
        // 0.9375, so the height limits it.
        return Mathf.Min(w, h);
    }

    // ui coordinates -> screen pixels, the scaled target area is centered on the screen
    public static Rect ApplyScaleInfo(Rect _rect)
    {
        float scale = GetScale();
        // Centering margin: at 1280×720 and scale 0.9375, the x offset is (1280 − 960)/2 = 160 and
        // the y offset is 0.
        float offsetX = (Screen.width - targetSize.x * scale) / 2f;
        float offsetY = (Screen.height - targetSize.y * scale) / 2f;
        return new Rect(_rect.x * scale + offsetX, _rect.y * scale + offsetY, _rect.width * scale, _rect.height * scale);
    }

    // screen pixels -> ui coordinates
    public static Rect ReverseApplyScaleInfo(Rect _rect)
    {
        float scale = GetScale();
        float offsetX = (Screen.width - targetSize.x * scale) / 2f;
        float offsetY = (Screen.height - targetSize.y * scale) / 2f;
        return new Rect((_rect.x - offsetX) / scale, (_rect.y - offsetY) / scale, _rect.width / scale, _rect.height / scale);
    }
}
