/*
 * Defines achievements that each set their name and description localization ids in Init, test one
 * value from the current save against a public threshold, and fill that threshold into the
 * description by replacing "%s". Every threshold test is inclusive (>=). They read
 * Game.GetSaveData(), which returns null when no save is loaded, so IsFulfilled needs a game in
 * progress. The default thresholds are only starting values; serialized values set on the
 * component take their place.
 */
using UnityEngine;

public class BuyDeco : Achievement
{
    /// <summary>
    /// The minimum number of owned decorations.
    /// </summary>
    public int decoAmount = 1;

    public override void Init()
    {
        nameLocaId = "AC_BUY_DECO";
        descriptionLocaId = "ACD_BUY_DECO";
    }

    public override bool IsFulfilled()
    {
        SaveData sd = Game.GetSaveData();

        // calculate total payment
        int decorations = Utils.GetNumberOfSetBits(sd.decoBitmask);
        return decorations >= decoAmount;
    }

    public override string GetDescription()
    {
        string text = LocaManager.GetString(descriptionLocaId);
        // Every "%s" in the localized text becomes the threshold; a text without it comes back
        // unchanged.
        return text.Replace("%s", decoAmount.ToString());
    }
}

public class CaredDays : Achievement
{
    public int days = 1;

    public override void Init()
    {
        nameLocaId = "AC_CARE";
        descriptionLocaId = "ACD_CARE";
    }

    public override bool IsFulfilled()
    {
        SaveData sd = Game.GetSaveData();
        // Uses the stored count of perfectly cared days; days = 5 is met once that count reaches
        // 5.
        return (sd.achievementData.perfectlyCaredDays >= days);
    }

    public override string GetDescription()
    {
        string text = LocaManager.GetString(descriptionLocaId);
        return text.Replace("%s", days.ToString());
    }
}


public class ChildNpcMatching : Achievement
{
    /// <summary>
    /// Defaults to two successful child matchings.
    /// </summary>
    public int numChildren = 2;

    public override void Init()
    {
        nameLocaId = "AC_CHILDMATCH";
        descriptionLocaId = "ACD_CHILDMATCH";
    }

    public override bool IsFulfilled()
    {
        SaveData sd = Game.GetSaveData();
        // Met when the stored number of successful child matchings reaches numChildren.
        return (sd.achievementData.numSuccessfulChildMatchings >= numChildren);
    }

    public override string GetDescription()
    {
        string text = LocaManager.GetString(descriptionLocaId);
        return text.Replace("%s", numChildren.ToString());
    }
}


public class CleanupDays : Achievement
{
    public int days = 1;

    public override void Init()
    {
        nameLocaId = "AC_CLEAN";
        descriptionLocaId = "ACD_CLEAN";
    }

    public override bool IsFulfilled()
    {
        SaveData sd = Game.GetSaveData();
        // Uses the stored count of perfectly cleaned days against the same inclusive rule.
        return (sd.achievementData.perfectlyCleanedDays >= days);
    }

    public override string GetDescription()
    {
        string text = LocaManager.GetString(descriptionLocaId);
        return text.Replace("%s", days.ToString());
    }
}



public class FetchWater : Achievement
{
    public int numFetchedWater = 1;

    public override void Init()
    {
        nameLocaId = "AC_WATER";
        descriptionLocaId = "ACD_WATER";
    }

    public override bool IsFulfilled()
    {
        SaveData sd = Game.GetSaveData();
        // Compares the stored number of water fetches with numFetchedWater; 1 fetch already meets
        // the default.
        return (sd.achievementData.numFetchedWater >= numFetchedWater);
    }

    public override string GetDescription()
    {
        string text = LocaManager.GetString(descriptionLocaId);
        return text.Replace("%s", numFetchedWater.ToString());
    }
}




public class HealedAnimals : Achievement
{
    public int numHealed = 1;

    public override void Init()
    {
        nameLocaId = "AC_HEALED";
        descriptionLocaId = "ACD_HEALED";
    }

    public override bool IsFulfilled()
    {
        SaveData sd = Game.GetSaveData();
        // With numHealed = 5, the achievement is met once the save records 5 healed animals.
        return (sd.achievementData.numHealedAnimals >= numHealed);
    }

    public override string GetDescription()
    {
        string text = LocaManager.GetString(descriptionLocaId);
        return text.Replace("%s", numHealed.ToString());
    }
}



public class NpcMatchingStreak : Achievement
{
    public int numMatchedInARow = 2;

    public override void Init()
    {
        nameLocaId = "AC_NPC_STREAK";
        descriptionLocaId = "ACD_NPC_STREAK";
    }

    public override bool IsFulfilled()
    {
        SaveData sd = Game.GetSaveData();
        // Compares the saved best matching streak with numMatchedInARow, which defaults to 2.
        return (sd.achievementData.bestNpcMatchingStreak >= numMatchedInARow);
    }

    public override string GetDescription()
    {
        string text = LocaManager.GetString(descriptionLocaId);
        return text.Replace("%s", numMatchedInARow.ToString());
    }
}


public class PlayedDays : Achievement
{
    public int days = 1;

    public override void Init()
    {
        nameLocaId = "AC_PLAY_DAYS";
        descriptionLocaId = "ACD_PLAY_DAYS";
    }

    public override bool IsFulfilled()
    {
        // savegame is stored at day end -> day 1 is the first day!
        SaveData sd = Game.GetSaveData();
        UnityEngine.Debug.Log("days:" + days + "  savedata day:" + sd.day);
        // With days = 3, this is met once the saved day number reaches 3.
        return (sd.day >= days);
    }

    public override string GetDescription()
    {
        string text = LocaManager.GetString(descriptionLocaId);
        return text.Replace("%s", days.ToString());
    }
}


public class PlayedOutside : Achievement
{
    public int numPlayedBallGame = 1;

    public override void Init()
    {
        nameLocaId = "AC_BALLGAME";
        descriptionLocaId = "ACD_BALLGAME";
    }

    public override bool IsFulfilled()
    {
        SaveData sd = Game.GetSaveData();
        // Met when the stored count of ball games reaches numPlayedBallGame.
        return (sd.achievementData.numPlayedBallGame >= numPlayedBallGame);
    }

    public override string GetDescription()
    {
        string text = LocaManager.GetString(descriptionLocaId);
        return text.Replace("%s", numPlayedBallGame.ToString());
    }
}
