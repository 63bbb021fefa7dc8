/*
 * Scene-wide registry for the Achievement components under it, with subclasses storing completed
 * ids and rewards. An update pass evaluates every achievement, queues newly fulfilled ones in
 * pendingIds, and replaces fulfilledIds with the ids now fulfilled but not completed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class AchievementSystem : MonoBehaviour
{
    public List<int> fulfilledIds;        //transient list, rebuilt by UpdateAchievements. Contains ids of fulfilled achievements that are not completed yet
    public List<int> pendingIds;          //ids that are marked as new/pending/not seen yet

    private Achievement[] achievements;

    private static AchievementSystem instance;

    public static AchievementSystem GetInstance()
    {
        if (instance == null)
        {
            // Found once and cached together with its child achievements; achievements added under
            // the object later are not in the cached array.
            instance = (AchievementSystem)FindObjectOfType(typeof(AchievementSystem));
            instance.achievements = instance.GetComponentsInChildren<Achievement>();
        }
        return instance;
    }

    

    public virtual void UpdateAchievements() {
        int oldFulfilled = fulfilledIds.Count;
        // With _delayed false the coroutine body never yields, so StartCoroutine runs it to
        // completion before returning, and the logged difference is already final.
        StartCoroutine(UpdateAchievements(false));
        Debug.Log("achievements fulfilled after check without delay: " + (fulfilledIds.Count - oldFulfilled));
    }

    public virtual IEnumerator UpdateAchievements(bool _delayed) {

        float startTime = Time.realtimeSinceStartup;
        float totalTime = 0;

        List<int> newFulfilledIds = new List<int>();
        for (int i = 0; i < achievements.Length; i++) {
            startTime = Time.realtimeSinceStartup;
            Achievement achievement = achievements[i];
            achievement.Init();

            if (achievement.CalculateCurrentState() == AchievementState.Fulfilled) {

                //add to list if not done or not known
                if (!fulfilledIds.Contains(achievement.id) && !pendingIds.Contains(achievement.id)) {
                    Debug.Log("achievement unlocked: " + achievements[i]);
                    pendingIds.Add(achievement.id);
                }

                //fulfilled => add to list
                newFulfilledIds.Add(achievement.id);
            }

            float dt = Time.realtimeSinceStartup - startTime;
            totalTime += dt;

            //artificially delay
            if (_delayed) {
                // Spreads the pass over time: n achievements take at least n times 0.01 s, and
                // totalTime leaves these waits out because startTime is reset each iteration.
                yield return new WaitForSeconds(0.01f);
            }
        }

        Debug.Log("achievement update TOTAL: " + totalTime + " seconds");

        //update fulfilled ids list
        fulfilledIds = newFulfilledIds;
    }
    
    public Achievement GetAchievement( int _id ) {
        for (int i = 0; i < achievements.Length; i++) {
            if (achievements[i].id == _id) {
                return achievements[i];
            }
        }
        return null;
    }

    public abstract void SaveReward(int _reward);

    public abstract int[] GetCompletedAchievements();

    public abstract void SetCompletedAchievements( int[] _completed );

}
