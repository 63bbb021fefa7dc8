/*
 * A counter that shows how many achievements are fulfilled but not yet claimed, optionally running
 * an achievement update before reading the count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementReadCounter : ReadCounter {
    public bool updateAchievementsWhenUpdatingCount;

	protected void OnEnable() {
		StartCoroutine(OnEnableDelayed());
	}
	
	IEnumerator OnEnableDelayed() {
		// Waits until the end of the frame after enabling before refreshing the counter.
		yield return new WaitForEndOfFrame();
		UpdateCounterValue();
	}
	
	protected override int GetCount() {
        AchievementSystem achievements = AchievementSystem.GetInstance();
        if (updateAchievementsWhenUpdatingCount)
        {
            achievements.UpdateAchievements();
        }

        int fulfilledAchievements = achievements.fulfilledIds.Count;
        Debug.Log("achievement read counter: " + fulfilledAchievements);

        return fulfilledAchievements;
	}
}
