/// <summary>
/// Enables NPCs, queues this NPC as the special next one, forces a day cycle update and clears the
/// spawn wait.
/// </summary>
public class ActionNpc : QuestAction {

	public int npcId = 27;

	public override void Execute () {
		
		Game.GetSaveData().npcsEnabled = true;
		Game.GetSaveData().specialNpcId = npcId;
        Game.GetDayCycle().Update();
        Game.GetDayCycle().npcTimeout = 0f;
	}
}
