/*
 * Base class for one achievement: subclasses supply Init, the fulfilment test and the description,
 * and the base derives the display name and the state shown in the list.
 */
using UnityEngine;

public abstract class Achievement : MonoBehaviour
{
    public int id;
    protected string nameLocaId;
    protected string descriptionLocaId;
    public int milestone;
    public int reward = 1;

    public abstract void Init();

    public abstract bool IsFulfilled();

    public abstract string GetDescription();

    public string GetName() {
        string name = LocaManager.GetString(nameLocaId);

        // Milestones 1 to 7 get a Roman numeral suffix, e.g. milestone 3 turns the localized name
        // into name III; any other value leaves the name bare.
        switch (milestone)
        {
            case 1:
                name += " I";
                break;
            case 2:
                name += " II";
                break;
            case 3:
                name += " III";
                break;
            case 4:
                name += " IV";
                break;
            case 5:
                name += " V";
                break;
            case 6:
                name += " VI";
                break;
            case 7:
                name += " VII";
                break;
        }

        return name;
    }

    public AchievementState CalculateCurrentState() {
        bool fulfilled = false;
        try {
            // A throwing test is logged and counted as not fulfilled, so one broken achievement
            // does not abort an update pass.
            fulfilled = IsFulfilled();
        }
        catch(System.Exception e) {
            Debug.LogError("Exception: " + e);
        }

        if(!fulfilled) {
            return AchievementState.Default;
        }

        //check if completed
        int[] completedIds = AchievementSystem.GetInstance().GetCompletedAchievements();
        // Completion is checked only after fulfilment, so a completed id whose test now fails
        // reports Default.
        for (int i = 0; i < completedIds.Length; i++)
        {
            if (completedIds[i] == id)
            {
                return AchievementState.Completed;
            }
        }

        return AchievementState.Fulfilled;
    }
}
