/*
 * A list row that shows one achievement in one of three looks: default, fulfilled (claimable
 * through a button) or completed. Setup binds the achievement and fills the row. Clicking the
 * fulfilled button marks the achievement completed in AchievementSystem, pays its reward and fills
 * the row again.
 */
using UnityEngine;

public class AchievementElement : ScrollableListElement {
    public UITextField nameText;
    public UITextField descriptionText;
    public UITextField starsText;
    public UITexture iconStar;
    public UITexture bgDefault;

    public UITexture iconStarFulfilled;
    public UITexture iconArrow;
    public UIButton bgFulfilled;

    public UITexture iconCheckbox;
    public UITexture bgCompleted;

    private Achievement achievement;

    public void Setup( Achievement _a ) {
        achievement = _a;
        achievement.Init();
        Populate();
    }

    public override void Populate() {
        AchievementState state = achievement.CalculateCurrentState();

        // Hides every child and re-enables only the root, so the switch below starts from a blank
        // row; when the row is inactive in the hierarchy this reset is skipped.
        if(gameObject.activeInHierarchy) {
            Utils.SetActiveRecursively(gameObject, false);
            gameObject.SetActive(true);
        }

        switch (state) {
            case AchievementState.Default:
                bgDefault.gameObject.SetActive(true);
                iconStar.gameObject.SetActive(true);
                starsText.gameObject.SetActive(true);
                break;
            case AchievementState.Fulfilled:
                bgFulfilled.gameObject.SetActive(true);
                iconStarFulfilled.gameObject.SetActive(true);
                starsText.gameObject.SetActive(true);
                iconArrow.gameObject.SetActive(true);
                break;
            case AchievementState.Completed:
                bgCompleted.gameObject.SetActive(true);
                iconCheckbox.gameObject.SetActive(true);
                break;
        }
        
        // Only the default and fulfilled looks activate the star count, so completed rows show no
        // reward number.
        if(starsText.gameObject.activeInHierarchy) {
            starsText.SetText(achievement.reward.ToString());
        }

        nameText.gameObject.SetActive(true);
        descriptionText.gameObject.SetActive(true);
        nameText.SetText(achievement.GetName());
        descriptionText.SetText(achievement.GetDescription());

    }

    public override void SetOffset(Vector2 _offset) {
        GetComponent<UIElement>().offset = _offset;
    }
    
    public void OnClicked(EventInfo _info) {
        AchievementSystem system = AchievementSystem.GetInstance();
        int[] oldCompletedIds = system.GetCompletedAchievements();
        // Builds a copy one element longer with this id appended; e.g. completed {2, 5} and id 7
        // become {2, 5, 7}.
        int[] newCompletedIds = new int[oldCompletedIds.Length + 1];
        
        //copy
        for(int i=0; i<oldCompletedIds.Length; i++) {
            newCompletedIds[i] = oldCompletedIds[i];
        }

        //add new one 
        newCompletedIds[newCompletedIds.Length - 1] = achievement.id;

        system.SetCompletedAchievements(newCompletedIds);
        // Removing the id from the transient fulfilled list keeps counters that read fulfilledIds
        // in step until the next update pass.
        system.fulfilledIds.Remove(achievement.id);

        system.SaveReward(achievement.reward);
        Populate();
    }

}
