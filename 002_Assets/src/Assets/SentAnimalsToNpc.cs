/*
 * Per-type achievement whose localization ids are built from the upper-cased AnimalType name. It
 * is met once npcMatchedAnimalsCount at the type's enum index reaches count.
 */
using UnityEngine;

public class SentAnimalsToNpc : Achievement
{
	public AnimalType animalType;
	public int count;

	public override void Init()
	{
		string type = animalType.ToString().ToUpper();
		nameLocaId = "AC_MATCH_" + type;
		descriptionLocaId = "ACD_MATCH_" + type;
	}
	
	public override bool IsFulfilled()
	{
		SaveData save = Game.GetSaveData();
		return save.npcMatchedAnimalsCount[(int)animalType] >= count;
	}
	
	public override string GetDescription()
	{
		string desc = LocaManager.GetString(descriptionLocaId);
		return desc.Replace("%s", count.ToString());
	}
}
