/*
 * Returns the localized message only while in game with an NPC active; otherwise it returns null.
 */
using UnityEngine;

public class WaitingNpcNotification : NotificationInfo {
	
	public string locaId;
	
	public override string GetLocalizedMessage() {
				
		bool ingame = Game.GetMenuController().isIngame;
		
		if (ingame && Game.GetDayCycle().npcActive) {
			
			Debug.Log("npc is active (" + Game.GetDayCycle().npcId + "), so lets schedule the npc notification");
			return LocaManager.GetString(locaId);
		}
		
		return null;
	}
}
