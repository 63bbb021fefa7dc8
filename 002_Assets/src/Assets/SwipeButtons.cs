/*
 * Shows the up-swipe button only while the camera rests on a target that has a SwipeBehaviorZoomTo
 * and is not fading. The check runs again only when the current target changes. DoSwipe, also
 * called statically from AnimalBox, sets the direction on that behavior and triggers it, returning
 * whether a swipe happened.
 */
using UnityEngine;

public class SwipeButtons : MonoBehaviour 
{
	public UIButton up;
		
	private CameraTarget target;
	
	protected void Awake()
	{
		SetButtonsActive(false);
	}
	
	protected void OnEnable()
	{
		// Clearing the cached target forces a fresh check after re-enabling.
		target = null;
	}
	
	protected void Update()
	{
		if(CameraControl.GetInstance().currentTarget == null || 
		   !CameraControl.GetInstance().IsAtTarget(CameraControl.GetInstance().currentTarget))
		{
			SetButtonsActive(false);
			return;
		}
		
		// Same target as on the last check, so the button state is left as it is.
		if(target == CameraControl.GetInstance().currentTarget)
		{
			return;
		}

		target = CameraControl.GetInstance().currentTarget;
	
		SwipeBehaviorZoomTo swipe = CameraControl.GetInstance().currentTarget.gameObject.GetComponent<SwipeBehaviorZoomTo>();
		bool targetHasSwipeBehavior = swipe != null && !CameraControl.GetInstance().IsFading();
		SetButtonsActive(targetHasSwipeBehavior);
	}
	
	public void OnSwipe(EventInfo _info)
	{
		UIButton btn = _info.caller.gameObject.GetComponent<UIButton>();
		if(btn == up)
		{
			DoSwipe(FingerGestures.SwipeDirection.Up);
		}
	}
	
	public static bool DoSwipe(FingerGestures.SwipeDirection _direction)
	{
		if(CameraControl.GetInstance().currentTarget != null && 
		   CameraControl.GetInstance().IsAtTarget(CameraControl.GetInstance().currentTarget))
		{
			SwipeBehaviorZoomTo swipe = CameraControl.GetInstance().currentTarget.gameObject.GetComponent<SwipeBehaviorZoomTo>();
			if(swipe != null)
			{
				swipe.direction = _direction;
				swipe.OnGetFocus();
				return true;
			}
		}
		return false;
	}

	private void SetButtonsActive(bool _active)
	{
		Utils.SetActiveRecursively(gameObject, _active);
		// Children are toggled, but this object is kept active so Update keeps running.
		gameObject.SetActive(true);
	}

}
