/*
 * Moves the object it sits on, usually holding the audio listener, between a point 1 unit above
 * its parent and a box position set through static calls. The last constructed instance receives
 * those calls, and Update blends between the two points over half a second.
 */
using UnityEngine;

public class ListenerControl : MonoBehaviour
{
	public ListenerControl()
	{
		instance = this;
	}

	// Use this for initialization
	void Start() 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (boxMode && counter < 1.0f)
		{
			// The counter changes by 2 per second, so a full move takes 0.5 s.
			counter = Mathf.Clamp01(counter + 2.0f * Time.deltaTime);
		}
		else if (!boxMode && counter > 0.0f)
		{
			counter = Mathf.Clamp01(counter - 2.0f * Time.deltaTime);
		}

		Vector3 pos = transform.parent.position;
		transform.position = Vector3.Lerp(new Vector3(pos.x, 1.0f, pos.z), boxPos, counter);
	}

	public static void OnEnterBox(Vector3 _pos)
	{
		instance.boxMode = true;
		instance.boxPos = _pos;
		// The counter is reset, so each entry glides again from the parent's position.
		instance.counter = 0;
	}

	public static void OnLeaveBox()
	{
		instance.boxMode = false;
	}
	
	private static ListenerControl instance;

	private bool boxMode;
	private Vector3 boxPos;
	private float counter;
}
