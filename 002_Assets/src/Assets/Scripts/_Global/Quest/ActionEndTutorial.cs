/*
 * Closes the open popup and flags the day as ended for the day cycle's next update.
 */
using UnityEngine;

public class ActionEndTutorial : QuestAction {
   
    public override void Execute () {

        MenuController.ClosePopup();

        DayCycle dayCycle = Game.GetDayCycle();

        dayCycle.dayEnded = true;
        
        Debug.LogWarning("tutorial completed!");
    }
}
