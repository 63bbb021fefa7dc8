/*
 * Achievement met once numClickedProf reaches numClicks; the %s in the localized description is
 * replaced with that threshold.
 */
using UnityEngine;

public class ProfClickerAchievement : Achievement
{
	public int numClicks;

	public override void Init()
	{
		nameLocaId = "AC_CLICK_PROF";
		descriptionLocaId = "ACD_CLICK_PROF";
	}
	
	public override bool IsFulfilled()
	{
		SaveData save = Game.GetSaveData();
		return save.achievementData.numClickedProf >= numClicks;
	}
	
	public override string GetDescription()
	{
		string desc = LocaManager.GetString(descriptionLocaId);
		return desc.Replace("%s", numClicks.ToString());
	}
}
