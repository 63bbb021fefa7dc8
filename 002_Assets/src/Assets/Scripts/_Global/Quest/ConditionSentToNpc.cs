/// <summary>
/// Fulfilled once any NPC match is recorded in the save data, but never while a popup is open.
/// </summary>
public class ConditionSentToNpc : QuestCondition {
    
    public override bool IsFulfilled() {
        
        SaveData data = Game.GetSaveData();
        if (Game.GetMenuController().GetPopup() != null) {
            return false;
        }

        return Utils.GetIntArraySum(data.npcMatchedAnimalsCount) > 0;
    }
}
