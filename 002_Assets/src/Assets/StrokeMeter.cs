/*
 * Achievement met once totalStrokeDistance reaches strokeDistance, which defaults to 10; the %s in
 * the description is replaced with that threshold.
 */
using UnityEngine;

public class StrokeMeter : Achievement 
{
	public int strokeDistance = 10;
	
	public override void Init()
	{
		nameLocaId = "AC_STROKE";
		descriptionLocaId = "ACD_STROKE";
	}
	
	public override bool IsFulfilled()
	{
		SaveData save = Game.GetSaveData();
		float dist = save.achievementData.totalStrokeDistance;
		return dist >= strokeDistance;
	}
	
	public override string GetDescription()
	{
		string desc = LocaManager.GetString(descriptionLocaId);
		return desc.Replace("%s", strokeDistance.ToString());
	}
}
