// Stand-in for the FingerGestures input plugin: a scene component that reads Input each frame and raises finger, drag, swipe and pinch events.
using System.Collections.Generic;
using UnityEngine;

public class FingerGestures : MonoBehaviour {
    public enum SwipeDirection { Right, Left, Up, Down, None }

    public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerUpEventHandler(int fingerIndex, Vector2 fingerPos, float timeHeldDown);
    public delegate void FingerMoveEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void FingerDragBeginEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 startPos);
    public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
    public delegate void FingerDragEndEventHandler(int fingerIndex, Vector2 fingerPos);
    public delegate void PinchEventHandler(Vector2 fingerPos1, Vector2 fingerPos2);
    public delegate void PinchMoveEventHandler(Vector2 fingerPos1, Vector2 fingerPos2, float delta);
    public delegate void SwipeEventHandler(Vector2 startPos, SwipeDirection direction, float velocity);

    public static event FingerDownEventHandler OnFingerDown;
    public static event FingerUpEventHandler OnFingerUp;
    public static event FingerMoveEventHandler OnFingerMove;
    public static event FingerDragBeginEventHandler OnFingerDragBegin;
    public static event FingerDragMoveEventHandler OnFingerDragMove;
    public static event FingerDragEndEventHandler OnFingerDragEnd;
    public static event PinchEventHandler OnPinchBegin;
    public static event PinchMoveEventHandler OnPinchMove;
    public static event PinchEventHandler OnPinchEnd;
    public static event SwipeEventHandler OnSwipe;

    const float dragThreshold = 8f;
    const float swipeMinDistance = 50f;
    const float swipeMinVelocity = 200f;
    // a swipe is a flick: the finger lifts while still moving; one that rested on its target (a drag and drop) is no swipe
    const float swipeMaxRest = 0.3f;

    class Finger {
        public Vector2 start, pos;
        public float startTime, moveTime;
        public bool dragging, pinched;
    }

    readonly Dictionary<int, Finger> fingers = new Dictionary<int, Finger>();
    bool pinching;
    Vector2 pinch1, pinch2;

    void Update() {
        Dictionary<int, Vector2> now = new Dictionary<int, Vector2>();
        if (Input.touchCount == 0) {
            if (Input.GetMouseButton(0)) now[0] = Input.mousePosition;
        } else {
            foreach (Touch t in Input.touches) {
                if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled) now[t.fingerId] = t.position;
            }
        }

        foreach (int id in new List<int>(fingers.Keys)) {
            if (!now.ContainsKey(id)) Release(id);
        }
        foreach (KeyValuePair<int, Vector2> kv in now) {
            Finger f;
            if (!fingers.TryGetValue(kv.Key, out f)) {
                fingers[kv.Key] = new Finger { start = kv.Value, pos = kv.Value, startTime = Time.realtimeSinceStartup, moveTime = Time.realtimeSinceStartup };
                OnFingerDown?.Invoke(kv.Key, kv.Value);
            } else if (kv.Value != f.pos) {
                Vector2 delta = kv.Value - f.pos;
                f.pos = kv.Value;
                f.moveTime = Time.realtimeSinceStartup;
                OnFingerMove?.Invoke(kv.Key, f.pos);
                if (!f.dragging && (f.pos - f.start).magnitude > dragThreshold) {
                    f.dragging = true;
                    OnFingerDragBegin?.Invoke(kv.Key, f.pos, f.start);
                    delta = f.pos - f.start;
                }
                if (f.dragging) OnFingerDragMove?.Invoke(kv.Key, f.pos, delta);
            }
        }
        UpdatePinch(now);
    }

    void Release(int id) {
        Finger f = fingers[id];
        fingers.Remove(id);
        if (f.dragging) OnFingerDragEnd?.Invoke(id, f.pos);
        float held = Time.realtimeSinceStartup - f.startTime;
        OnFingerUp?.Invoke(id, f.pos, held);
        Vector2 move = f.pos - f.start;
        float velocity = move.magnitude / Mathf.Max(held, 0.001f);
        bool flick = Time.realtimeSinceStartup - f.moveTime < swipeMaxRest;
        if (!f.pinched && flick && move.magnitude > swipeMinDistance && velocity > swipeMinVelocity) {
            SwipeDirection direction = Mathf.Abs(move.x) > Mathf.Abs(move.y)
                ? (move.x > 0 ? SwipeDirection.Right : SwipeDirection.Left)
                : (move.y > 0 ? SwipeDirection.Up : SwipeDirection.Down);
            OnSwipe?.Invoke(f.start, direction, velocity);
        }
    }

    void UpdatePinch(Dictionary<int, Vector2> now) {
        if (now.Count < 2) {
            if (pinching) {
                pinching = false;
                OnPinchEnd?.Invoke(pinch1, pinch2);
            }
            return;
        }
        IEnumerator<Vector2> e = now.Values.GetEnumerator();
        e.MoveNext();
        Vector2 p1 = e.Current;
        e.MoveNext();
        Vector2 p2 = e.Current;
        float delta = (p1 - p2).magnitude - (pinch1 - pinch2).magnitude;
        pinch1 = p1;
        pinch2 = p2;
        foreach (Finger f in fingers.Values) f.pinched = true;
        if (!pinching) {
            pinching = true;
            OnPinchBegin?.Invoke(p1, p2);
        } else if (delta != 0) {
            OnPinchMove?.Invoke(p1, p2, delta);
        }
    }
}
