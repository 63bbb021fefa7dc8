/*
 * Connects the generic achievement system to this game's save: rewards become stars and completed
 * ids live in achievementData.
 */
using UnityEngine;

public class PetworldAchievementSystem : AchievementSystem 
{
	public override void SaveReward(int _reward)
	{
		Game.GetSaveData().stars += _reward;
		Game.Save();
		SoundPlayer.Instance.Play(ESound.AchievementUnlocked);
	}
	
	public override int[] GetCompletedAchievements()
	{
		return Game.GetSaveData().achievementData.completedAchievements;
	}
	
	public override void SetCompletedAchievements(int[] _completed)
	{
		Game.GetSaveData().achievementData.completedAchievements = _completed;
	}
	
	public override void UpdateAchievements()
	{
		MenuController m = Game.GetMenuController();
		// Updates are skipped only when a menu controller exists and isIngame is false; with no
		// controller they proceed.
		if(m != null && !m.isIngame)
		{
			return;
		}
		base.UpdateAchievements();
	}
}
