/*
 * Serializable counters that achievements compare against their thresholds. They are reached
 * through the save data's achievementData, and completedAchievements starts as an empty array
 * rather than null.
 */
using System;


[Serializable]
public class AchievementData
{
   public int perfectlyCleanedDays;

   public int perfectlyCaredDays;
   public static float perfectAnimalResult = 0.99f;

   public int numHealedAnimals;
   public float totalStrokeDistance;

   public int npcMatchingStreak;
   public int bestNpcMatchingStreak;

   public int numSuccessfulChildMatchings;

   public static int childAge = 10;

   public int numPlayedBallGame;

   public int numFetchedWater;

   public int numPutWasteToBin;

   public int numClickedProf;

   public int[] completedAchievements = new int[0];
}
