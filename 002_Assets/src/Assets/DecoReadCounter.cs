/*
 * Shows how many decoration items the player has not seen yet: the total item count minus
 * numKnownDecoItems.
 */
using UnityEngine;
using System.Collections;

public class DecoReadCounter : ReadCounter
{
	protected void OnEnable()
	{
		StartCoroutine(OnEnableDelayed());
	}

	private IEnumerator OnEnableDelayed()
	{
		// After enabling, the refresh waits until the end of the frame.
		yield return new WaitForEndOfFrame();
		UpdateCounterValue();
	}

	protected void Start()
	{
		UpdateCounterValue();
	}

	protected override int GetCount()
	{
		int known = Game.GetSaveData().numKnownDecoItems;
		int total = DecorationManager.GetItemCount();
		int count = total - known;
		Debug.Log("deco read counter count: " + count);
		return count;
	}
}
