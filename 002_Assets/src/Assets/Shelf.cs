/*
 * Shifts the first BoxCollider under the shelf by offset while the shelf is the target and shifts
 * it back when the target is lost. Losing the target also saves the game and can show an ad.
 */
using UnityEngine;

public class Shelf : MonoBehaviour 
{
	public bool showIntertitialOnLeave;
	public Vector3 offset = new Vector3(0,0,1);

	private bool colliderMoved;
	
	public void OnTargetLost()
	{
		MoveCollider(false);
		Game.Save();
		if(showIntertitialOnLeave)
		{
			AdmobWrapper.ShowIntertitial();
		}
	}
	
	public void OnIsTarget()
	{
		MoveCollider(true);
	}
	
	private void MoveCollider(bool _enabled)
	{
		// The colliderMoved guard keeps repeated calls from stacking the offset; for example, two
		// OnIsTarget calls in a row still move the collider by one offset only.
		if(colliderMoved == _enabled)
		{
			return;
		}
		colliderMoved = _enabled;
		
		Collider item = (Collider)gameObject.GetComponentInChildren(typeof(BoxCollider));
		if(item != null)
		{
			Vector3 offs = item.gameObject.transform.localPosition;
			if(_enabled)
			{
				offs.x += offset.x;
				offs.y += offset.y;
				offs.z += offset.z;
			}
			else
			{
				offs.x -= offset.x;
				offs.y -= offset.y;
				offs.z -= offset.z;
			}
			item.gameObject.transform.localPosition = offs;
		}
	}
}
