/*
 * Scrolls a row or column of list elements with inertia from finger drags, and keeps active only
 * the elements inside the visible window. Subclasses call AddElement to create each element under
 * the container at its index times elementOffset. Update decays the drag velocity, eases the
 * scroll value toward it, clamps it and writes it to container.offset. It then hides the elements
 * outside the window and shows and populates the ones that come into it. The scroll value and the
 * main camera's far clip plane are saved to PlayerPrefs under keys built from the GameObject's
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base class for list entries: Populate fills an entry when it scrolls into view, SetOffset places
/// it, and SetVisible switches it together with its children.
/// </summary>
public abstract class ScrollableListElement : MonoBehaviour
{
    public abstract void Populate();
    public abstract void SetOffset(Vector2 _offset);
	
    public virtual void SetVisible(bool _visible)
    {
        Utils.SetActiveRecursively(gameObject, _visible);
    }
}

public class ScrollableList : MonoBehaviour
{
    public UIElement container = null;
    public int elementOffset = -160;
    public float sensitivity = 1.8f;
    public bool verticalScrolling = false;

    public float emptySlotsAtEnd = 2;
    public float emptySlotsAtStart = 0;

    public bool changeCamClipPlanes = true;
    
    public int borderY = 0;
    public int borderX = 0;

    protected List<ScrollableListElement> buttons = new List<ScrollableListElement>();
    
    private float delta;
    private int numVisibleElements = 0;
    private int visibleSlots = -1;
    
    /// <summary>
    /// Reference resolution: GetScale and the scroll clamp both measure in these units.
    /// </summary>
    private Vector2 targetSize = new Vector2(1024, 768);

    // scroll position
    protected float scroll = 0f;

    protected ScrollableListElement AddElement(ScrollableListElement _prefab)
    {
        ScrollableListElement element = Object.Instantiate(_prefab) as ScrollableListElement;
        element.transform.parent = container.transform;

        int idx = buttons.Count;

        // Prefixing the index gives each instance a distinct name, so the third element's name
        // starts with "2".
        element.name = idx.ToString() + element.name;
        // Elements start hidden, and Update shows and populates only those in range, so filling an
        // entry waits until it is on screen.
        element.SetVisible(false);

        Vector2 offset = Vector2.zero;

        if(verticalScrolling == true)
        {
            // Example: with elementOffset -160 and no empty slots at the start, element 2 sits at
            // y = -320.
            offset.y = idx * elementOffset - emptySlotsAtStart * elementOffset;
        }
        else
        {
            offset.x = idx * elementOffset + emptySlotsAtStart * elementOffset;
        }
        element.SetOffset(offset);

        buttons.Add(element);
        numVisibleElements = buttons.Count;

        return element;
    }
	
	protected void OnEnable()
    {
        FingerGestures.OnFingerDragMove += OnDragMove;
    }
	
	protected void OnDisable()
    {
        FingerGestures.OnFingerDragMove -= OnDragMove;
        // Clearing delta stops leftover momentum from carrying on when the list is enabled again.
        delta = 0f;
    }

    protected void ClearList()
    {
        buttons.Clear();
        Utils.DestroyChildren(container.transform);
    }

    private void OnDragMove(int _fingerIndex, Vector2 _fingerPos, Vector2 _delta)
    {
        // Each drag event replaces the velocity rather than adding to it, and only the axis that
        // scrolls is read.
        delta = verticalScrolling == true ? _delta.y : _delta.x;
        delta *= sensitivity;
    }
    
    protected virtual float GetScale()
    {
        float w = Screen.width / targetSize.x;
        float h = Screen.height / targetSize.y;
        return Mathf.Min(w, h);
    }

	protected void Update()
    {
        float scale = GetScale();
        // The velocity loses 2% each frame.
        delta *= 0.98f;

        // Below half a reference unit per frame the glide stops outright instead of fading
        // forever.
        if(Mathf.Abs(delta / scale) < 0.5f)
        {
            delta = 0f;
        }

        float newscroll = scroll + delta / scale;

        float t = 0.8f;
        // Scroll moves 20% of the way to the target each frame: from 0 with delta/scale of 10, it
        // goes to 2.
        scroll = scroll * t + newscroll * (1f - t);
		
		// get scroll range
		float max = -elementOffset * (numVisibleElements + emptySlotsAtEnd + emptySlotsAtStart);

        if(verticalScrolling == true)
        {
            // Vertical scroll stays within 0 to max minus the reference height; with max 1120 that
            // is 0 to 352.
            scroll = Mathf.Min(max - targetSize.y, scroll);
            scroll = Mathf.Max(0, scroll);
        }
        else
        {
            // Horizontal scroll runs from 0 down to max plus the reference width; with
            // elementOffset 160 and the same counts, max is -1120 and the range is -96 to 0.
            scroll = Mathf.Max(max + targetSize.x, scroll);
            scroll = Mathf.Min(0, scroll);
        }
		
		float ele = Mathf.Abs(elementOffset);

        if(verticalScrolling == true)
        {
            // Flooring keeps the container at whole units.
            container.offset.y = Mathf.Floor(scroll);
            // This counts how many element slots fit in the screen height, in reference units
            // minus the border, rounded up.
            visibleSlots = Mathf.CeilToInt((Screen.height / scale - borderY) / ele);
        }
        else
        {
            container.offset.x = Mathf.Floor(scroll);
            visibleSlots = Mathf.CeilToInt((Screen.width / scale - borderX) / ele);
        }

		// check & activate buttons
		int startId = Mathf.FloorToInt(Mathf.Abs(scroll) / ele - emptySlotsAtStart);
        int endId = startId + visibleSlots;

		for(int i = 0; i < buttons.Count; i++)
        {
			if(i < startId || i > endId)
            {
                buttons[i].SetVisible(false);
			}
            else if(buttons[i].gameObject.activeInHierarchy == false)
            {
                buttons[i].SetVisible(true);
                buttons[i].Populate();
			}
		}
	}

    protected virtual void Awake()
    {
        ClipCameraPlanes();
        // Restores the last scroll saved under this object's name; GetFloat returns 0 when nothing
        // was saved.
        scroll = PlayerPrefs.GetFloat(gameObject.name + "_scrollBackup");
    }

    protected virtual void OnDestroy()
    {
        UndoClip();
        PlayerPrefs.SetFloat(gameObject.name + "_scrollBackup", scroll);
    }

    protected void ClipCameraPlanes()
    {
        // clip camera far plane, since we dont need to render anything behind the
        // menu in storeg_
        if((changeCamClipPlanes == true) && (Camera.main != null))
        {
            // backup original far clip plane
            PlayerPrefs.SetFloat(gameObject.name + "_farClipBackup", Camera.main.farClipPlane);
            // The original value is saved first so that UndoClip can restore it.
            Camera.main.farClipPlane = Camera.main.nearClipPlane + 0.001f;
        }
    }

    protected void UndoClip()
    {
        // undo far clip plane change
        if((changeCamClipPlanes == true) && (Camera.main != null))
        {
            Camera.main.farClipPlane = PlayerPrefs.GetFloat(gameObject.name + "_farClipBackup");
        }
    }

    protected void ResetScrolling()
    {
        scroll = 0f;

        if(changeCamClipPlanes == true)
        {
            // Zeroing the saved value keeps the next Awake from restoring the old position.
            PlayerPrefs.SetFloat(gameObject.name + "_scrollBackup", 0f);
        }
    }
}
