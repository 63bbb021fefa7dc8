/*
 * Achievement met once numPutWasteToBin reaches numBuckets, which defaults to 1; the %s in the
 * description shows that target.
 */
using UnityEngine;

public class PutWasteToBin : Achievement
{
	public int numBuckets = 1;

	public override void Init()
	{
		nameLocaId = "AC_WASTE";
		descriptionLocaId = "ACD_WASTE";
	}
	
	public override bool IsFulfilled()
	{
		SaveData save = Game.GetSaveData();
		return save.achievementData.numPutWasteToBin >= numBuckets;
	}
	
	public override string GetDescription()
	{
		string desc = LocaManager.GetString(descriptionLocaId);
		return desc.Replace("%s", numBuckets.ToString());
	}
}
