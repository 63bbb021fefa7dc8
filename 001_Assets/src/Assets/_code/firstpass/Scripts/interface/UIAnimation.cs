/*
 * Slides a UIElement's offset between startOffset and endOffset over moveTimeSeconds. It uses real
 * time, so it keeps moving while Time.timeScale is zero. Show and Hide start a move toward the end
 * or the start, and EarlyUIUpdate writes the interpolated offset. A negative startTime means no
 * move is running. Reset and Skip jump straight to the start or the end.
 */
using UnityEngine;

[RequireComponent(typeof(UIElement))]
public class UIAnimation : MonoBehaviour, IEarlyUIUpdate
{
    public Vector2 startOffset;
    public Vector2 endOffset;
    public float moveTimeSeconds = 2f;

	private float startTime = -1f;

    private Vector2 lastPos;
    private UIElement uiElement;
	private bool reverse = true;
    
    public void Awake()
    {
        if(uiElement == null)
		{
	        transform.position = Vector3.zero;
	        transform.eulerAngles = Vector3.zero;
	        transform.localScale = new Vector3(0, 0, 1);
	
	        uiElement = gameObject.GetComponent<UIElement>();
		}
    }
	
	public void EarlyUIUpdate()
    {
		if(startTime < 0f)
        {
			return;
		}

		// Example: with moveTimeSeconds 2 and 1 second elapsed, t is 0.5, halfway.
		float t = (Time.realtimeSinceStartup - startTime) / moveTimeSeconds;
		
		if(t >= 1f)
        {
            t = 1f;  
			// The move ends here, but t = 1 is still applied below so the offset lands exactly on
			// the target.
			startTime = -1f;
		}

		Vector2 offset = reverse ? Vector2.Lerp(endOffset, startOffset, t) : Vector2.Lerp(startOffset, endOffset, t);

		uiElement.offset = offset;
	}

	public void Show()
    {
        reverse = false;
		startTime = Time.realtimeSinceStartup;
	}
	
	public void Hide()
    {
        reverse = true;
		startTime = Time.realtimeSinceStartup;
	}

    public void ToggleAnimation()
    {
		// A toggle is ignored while a move is still running.
		if(startTime > 0f)
        {
			return;
		}

		if(reverse == true)
        {
			Show();
		}
        else
        {
			Hide();
		}
    }

    public void Reset()
    {
		startTime = -1;
		reverse = true;
        uiElement.offset = startOffset;
        // Calling Update pushes the new offset out now rather than on the next frame.
        uiElement.Update();
    }

    public void Skip()
    {
        startTime = -1;
        reverse = false;
        uiElement.offset = endOffset;
        uiElement.Update();
    }
}
