/*
 * Places a GUITexture in a 1024×768 design space, then scales it to the screen through
 * UIScaleManager. An element's position is its own position plus offset, added to those of every
 * UIElement above it in the hierarchy. Each frame, Update first runs every IEarlyUIUpdate
 * component on the same object, then places the texture, then runs every ILateUIUpdate component,
 * so late components see the final pixel rect. UITextField and UITexture read the same accumulated
 * position when they draw.
 */
using UnityEngine;

public class UIElement : MonoBehaviour
{
    public Vector2 position;
    public Vector2 offset;
    public int zIndex = 0;

    public Vector2 GetAccumulatedPosition()
    {
        Vector2 acc = new Vector2(position.x + offset.x, position.y + offset.y);

        // Parents without a UIElement add nothing, but the walk goes on past them to the root.
        for(Transform parent = transform.parent; parent != null; parent = parent.parent)
        {
            UIElement element = parent.GetComponent<UIElement>();
            if(element != null)
            {
                acc.x += element.position.x + element.offset.x;
                acc.y += element.position.y + element.offset.y;
            }
        }
        return acc;
    }

    public void Update()
    {
        MonoBehaviour[] behaviours = GetComponents<MonoBehaviour>();

        for(int i = 0; i < behaviours.Length; i++)
        {
            IEarlyUIUpdate early = behaviours[i] as IEarlyUIUpdate;
            if(early != null)
            {
                early.EarlyUIUpdate();
            }
        }

        // a text field reads the accumulated position itself when drawing
        GUITexture gfx = GetComponent<GUITexture>();
        if(gfx != null)
        {
            Vector2 pos = GetAccumulatedPosition();
            Texture texture = gfx.texture;
            Rect rect = UIScaleManager.ApplyScaleInfo(new Rect(pos.x, pos.y, 0, 0));
            // without a texture (a pressed button that has no pressed texture) the element keeps its size and stays hittable
            rect.width = gfx.pixelInset.width;
            rect.height = gfx.pixelInset.height;
            if(texture != null)
            {
                rect.width = texture.width * UIScaleManager.GetScale();
                rect.height = texture.height * UIScaleManager.GetScale();
            }
            gfx.pixelInset = rect;
            // Zero x/y scale and a zero x/y position make pixelInset alone set the on-screen rect,
            // while z carries the zIndex.
            transform.localScale = new Vector3(0, 0, 1);

            Vector3 temp = Vector3.zero;
            temp.z = zIndex;
            transform.localPosition = temp;
        }

        for(int i = 0; i < behaviours.Length; i++)
        {
            ILateUIUpdate late = behaviours[i] as ILateUIUpdate;
            if(late != null)
            {
                late.LateUIUpdate();
            }
        }
    }

    public void ForceUiUpdate()
    {
        Update();
    }
}
