/*
 * Takes input focus from FocusManager when finger 0 goes down inside its area, and gives the focus
 * back after the finger lifts. The area is the whole screen, the GUITexture's hit test, or a
 * width-by-height rect at the UIElement's accumulated position scaled by UIScaleManager. While the
 * object is active, the release waits until the end of the frame.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UIElement))]
public class UIBlockingRect : MonoBehaviour, IFocusHandler
{
    public float width;
    public float height;
    public bool checkFullscreen = false;
    public bool useSizeFromGUITexture = false;
    
    private bool hasFocus;
    
    private UIElement uiel;
	
	public void Awake()
	{
		uiel = gameObject.GetComponent<UIElement>();
	}
	
	public void OnEnable()
	{
		FingerGestures.OnFingerDown += OnFingerDown;
		FingerGestures.OnFingerUp += OnFingerUp;
	}
	
	public void OnDisable()
	{
		FingerGestures.OnFingerDown -= OnFingerDown;
		FingerGestures.OnFingerUp -= OnFingerUp;
		
		if(hasFocus == true)
		{
			ReleaseFocus();
		}
	}
	
	private void OnFingerDown(int fingerIndex, Vector2 fingerPos)
	{
		if(fingerIndex != 0)
		{
            Debug.LogWarning("invalid finger index on ui blocking rect - skipping finger down");
			return;
		}

		if(checkFullscreen == true)
		{
			RequestFocus();
		}
        else if(useSizeFromGUITexture == true)
        {
            GUITexture tex = GetComponent<GUITexture>();
            if((tex != null) && tex.HitTest(fingerPos))
            {
                RequestFocus();
            }
        }
        else
        {
			Vector2 pos = uiel.GetAccumulatedPosition();
			Rect rect = new Rect(pos.x, pos.y, width, height);
			
			// width and height are in unscaled units, so the rect is scaled before it is tested
			// against the screen-space finger.
			rect = UIScaleManager.ApplyScaleInfo(rect);
			
			if(rect.Contains(fingerPos))
            {
                RequestFocus();
            }
		}
	}

    private void RequestFocus()
    {
        FocusManager.RequestFocus(this, FocusPriority.UIObject, uiel.zIndex);
    }
		
	public void OnGetFocus()
    {
		// hasFocus is set only when FocusManager calls back, so ReleaseFocus notifies it only when
		// focus was actually granted.
		hasFocus = true;
	}
	
	private void ReleaseFocus()
    {
        if(hasFocus == true)
        {
		    FocusManager.ReleaseFocus(this);
        }

		hasFocus = false;
	}
	
	private void OnFingerUp(int fingerIndex, Vector2 fingerPos, float timeHeldDown)
    {
		if(fingerIndex != 0)
		{
            Debug.LogWarning("invalid finger index on ui blocking rect - skipping finger up");
			return;
		}

        // release on next frame
        if(gameObject.activeInHierarchy == true)
        {
            // Waiting until the end of the frame keeps the focus held through the rest of the
            // frame in which the finger lifted.
            StartCoroutine(ReleaseFocusDelayed());
        }
        else
        {
            // An inactive GameObject cannot start coroutines, so the focus is released at once.
            ReleaseFocus();
        }		
	}

    private IEnumerator ReleaseFocusDelayed()
    {
        yield return new WaitForEndOfFrame();
        ReleaseFocus();
    }
	
	private void OnDestroy()
    {
		ReleaseFocus();
	}
}
