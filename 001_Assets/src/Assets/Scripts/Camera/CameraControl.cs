/*
 * Moves the camera between CameraTarget objects by blending position and rotation from
 * currentTarget to nextTarget as fadeCurrent rises from 0 to 1. SetTarget starts a transition,
 * Update advances it, and ApplyTarget snaps to a target and resets the fade. Awake creates three
 * helper targets: one that keeps the starting pose, a movable overview target the camera starts
 * on, and a temp target for restarting mid-fade. A static instance set in the constructor serves
 * the static helpers.
 */
using UnityEngine;

public class CameraControl : MonoBehaviour {
    public float defaultFadeSpeed = 6;

    private CameraTarget defaultTarget;
    public CameraTarget moveTarget;
    public CameraTarget currentTarget;
    public CameraTarget nextTarget;
    public CameraTarget tempTarget;
    
    private float distanceMultiplier; //use distance as fade speed modifier

    /// <summary>
    /// 0 means resting on currentTarget; once it reaches 1, Update calls ApplyTarget, which resets
    /// it to 0.
    /// </summary>
    private float fadeCurrent; //in [0..1] cam is rendered inbetween

    public bool useSlowerFadeSpeedIfAmbiguous;

    void Awake () {
        defaultTarget = CreateTargetAt(instance.transform, "CameraDefaultTarget");
        moveTarget = CreateTargetAt(instance.transform, "CameraMoveTarget");
        tempTarget = CreateTargetAt(instance.transform, "TempTarget");

        ApplyTarget(moveTarget);
    }

    void Update() {
        // wait for first SetTarget() call to move cam
        if (nextTarget == null) {
            // With no transition pending, the camera follows the current target's position each
            // frame, but not its rotation.
            transform.position = currentTarget.GetPosition();
            return;
        }
		
		// we are at goal
		if(fadeCurrent >= 1) {
			ApplyTarget(nextTarget);
			return;
		}

		float fadeSpeed = GetFadeSpeed();
		
        // Speed is divided by the square root of the distance, e.g. speed 6 over 16 units gives
        // 1.5 per second (about 0.67 s) and over 100 units 0.6 per second; with a positive speed,
        // a zero distance makes the step infinite, which Clamp01 turns into 1.
        fadeCurrent += fadeSpeed / distanceMultiplier * Time.deltaTime;

        fadeCurrent = Mathf.Clamp01(fadeCurrent);

        Vector3 fromPos = currentTarget.GetPosition();
        Vector3 toPos = nextTarget.GetPosition();
        Vector3 newPos = Vector3.Lerp(fromPos, toPos, fadeCurrent);

        Quaternion fromRot = Quaternion.Euler(currentTarget.GetRotation());
        Quaternion toRot = Quaternion.Euler(nextTarget.GetRotation());
        Quaternion newRot = Quaternion.Lerp(fromRot, toRot, fadeCurrent);

        transform.position = newPos;
        transform.rotation = newRot;
    }

    private float GetFadeSpeed() {
        float currentFadeSpeed = currentTarget.fadeSpeedFrom;
        float nextFadeSpeed = nextTarget.fadeSpeedTo;

        // -1 marks an unset speed; when both are set, e.g. 4 and 8, the result is 8, or 4 if
        // useSlowerFadeSpeedIfAmbiguous is on.
        if(currentFadeSpeed == -1 && nextFadeSpeed == -1) {
            return defaultFadeSpeed;
        }
        else if(currentFadeSpeed == -1) {
            return nextFadeSpeed;
        }
        else if(nextFadeSpeed == -1) {
            return currentFadeSpeed;
        }
        else {
            if(useSlowerFadeSpeedIfAmbiguous) {
                return Mathf.Min(currentFadeSpeed, nextFadeSpeed);
            }
            else {
                return Mathf.Max(currentFadeSpeed, nextFadeSpeed);
            }
        }
    }

    public void SetTarget(GameObject _obj) {
        bool sameAsTarget = nextTarget != null && nextTarget.gameObject == _obj;
        // The object is ignored if it is already the pending target, or the current one while the
        // camera rests on it.
        sameAsTarget |= fadeCurrent <= 0 && currentTarget.gameObject == _obj;
        
        if (sameAsTarget) {
            //halt, stop, don't do anything
            return;
        }

        OnReleaseCurrentTarget();

        //if we are already in the process of fading, the calculations get weird -> use temporary cam target to avoid that crap
        if (fadeCurrent > 0) {
            // Mid-fade, the camera's present pose becomes the new current target via tempTarget
            // and the fade restarts at 0, so the new blend starts where the camera is.
            UseTempTargetNow();
            fadeCurrent = 0;
        }

        CameraTarget newTarget = _obj.GetComponent<CameraTarget>();
        if (newTarget == null) {
            // An object without CameraTarget returns here, after the release message and any temp
            // switch, leaving nextTarget as it was.
            return;
        }

        print("new camera target: " + newTarget);
        nextTarget = newTarget;

        //calculate transition modifier to get about the same fade speed when flying over large distances    
        Transform fromTransform = currentTarget.gameObject.transform;
        Transform toTransform = nextTarget.gameObject.transform;

        distanceMultiplier = Mathf.Sqrt(Vector3.Distance(fromTransform.position, toTransform.position));
    }

    public void Overview() {
        if (moveTarget != null) {
            SetTarget(moveTarget.gameObject);
        }
    }

    public bool IsInOverview() {
        return IsAtTarget(moveTarget);
    }

    //NOTE: if target is next it doesnt return true! (use !IsFading() && IsAtTarget() to handle that)
    public bool IsAtTarget( CameraTarget _target ) {
        return currentTarget == _target && fadeCurrent <= 0;
    }

    public float GetOverviewFactor() {
        if (IsInOverview()) {
            return 1;
        }

        if (nextTarget == moveTarget) {
            // Rises with the fade toward moveTarget and falls when leaving it, e.g. 0.25 of the
            // way away from it gives 0.75.
            return fadeCurrent;
        }
        else if (currentTarget == moveTarget) {
            return 1.0f - fadeCurrent;
        }

        return 0;
    }

    private void ApplyTarget(CameraTarget _target) {
        print("applying target: " + _target.gameObject);
        currentTarget = _target;
        nextTarget = null;
        fadeCurrent = 0;

        transform.position = _target.GetPosition();
        transform.eulerAngles = _target.GetRotation();

        currentTarget.SendMessage("OnIsTarget", SendMessageOptions.DontRequireReceiver);
    }

    public void InstantlySetTarget(CameraTarget _target) {
        OnReleaseCurrentTarget();
        ApplyTarget(_target);
    }

    public bool IsFading() {
        return fadeCurrent != 0;
    }

    public void SkipFade() {
        if (nextTarget != null) {
            ApplyTarget(nextTarget);
        } else {
            Debug.LogWarning("skip fade cannot be done without next target");
        }
    }

    public void ResetMoveTarget() {
        MoveMoveTargetTo(defaultTarget);
    }

    public void MoveMoveTargetTo(CameraTarget _target) {
        moveTarget.rotation = _target.rotation;
        moveTarget.offset = _target.offset;
        moveTarget.transform.position = _target.transform.position;
    }

    // static methods
    private static CameraTarget CreateTargetAt( Transform _transform, string _name ) {
        GameObject gameObj = new GameObject();
        gameObj.name = _name;
        CameraTarget target = gameObj.AddComponent<CameraTarget>();

        MoveTargetToTransform(target, _transform);

        // Reads the static instance, so this works only after the constructor has set it, as it
        // has by Awake.
        target.transform.parent = instance.transform.parent;

        return target;
    }

    private static void MoveTargetToTransform(CameraTarget _target, Transform _transform) {
        _target.gameObject.transform.position = _transform.position;
        _target.offset = Vector3.zero;
        _target.rotation = _transform.eulerAngles;
    }

    // helper functions
    private void OnReleaseCurrentTarget() {
        if (currentTarget != null) {
            currentTarget.SendMessage("OnTargetLost", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void UseTempTargetNow() {
        MoveTargetToTransform(tempTarget, instance.transform);
        tempTarget.fadeSpeedTo = currentTarget.fadeSpeedTo;
        tempTarget.fadeSpeedFrom = currentTarget.fadeSpeedFrom;

        currentTarget = tempTarget;
    }

    // singleton stuff
    static CameraControl instance;

    public CameraControl() {
        // Set on construction so Awake and the static helpers can reach this camera; the latest
        // constructed instance wins, and OnDestroy clears it.
        instance = this;
    }

    public static CameraControl GetInstance() {
        return instance;
    }

    private void OnDestroy() {
        instance = null;
    }
}
