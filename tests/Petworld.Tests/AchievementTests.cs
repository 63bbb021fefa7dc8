/*
 * Drives the achievement popup and the decoration shop with taps and drags on a loaded save. It
 * checks the stars, the decoration bitmask and the completed ids both in the running game and in
 * the save file written back to disk. It also calls each Achievement's checks directly on a fresh
 * in-memory save. InGameOnSave builds the shared starting save and returns the data folder that
 * Saved reads from. NewSave recreates the save and fetches the scene's achievements, so that one
 * counter can be set at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

namespace Petworld.Tests
{
    public class AchievementTests
    {
        /// <summary>
        /// One serializer is shared by every Saved call.
        /// </summary>
        static readonly XmlSerializer xml = new XmlSerializer(typeof(SaveData));

        // 30 stars, day 4, two dogs placed, the bench bought, 2 decorations known, the professor achievement (id 1) claimed
        static string InGameOnSave()
        {
            // decoBitmask 1 sets only bit 0, which the shop shows as the owned Bench at list index
            // 3, so a decoration's bit follows its own index and not its place in the list.
            SaveData sd = new SaveData { stars = 30, day = 4, decoBitmask = 1, numKnownDecoItems = 2, tutorialQuestId = 22 };
            // Id 1 is already claimed, so the badge counts only achievements that are fulfilled
            // but not yet claimed.
            sd.achievementData = new AchievementData { numClickedProf = 6, completedAchievements = new[] { 1 } };
            sd.npcMatchedAnimalsCount[(int)AnimalType.Dog] = 2;
            // Run.Load starts the game on this save and returns the folder whose
            // Savegames/savegame1.xml is read by Saved.
            string data = Run.Load(sd);
            return data;
        }

        static SaveData Saved(string _data)
        {
            // Saved reads the file again on every call, so the asserts see what the game last
            // wrote rather than the in-memory SaveData.
            using (FileStream f = File.OpenRead(Path.Combine(_data, "Savegames", "savegame1.xml"))) return (SaveData)xml.Deserialize(f);
        }

        // a save in memory without progress, and the scene's achievements
        static Achievement[] NewSave(out SaveData _sd)
        {
            // Each call gets a fresh slot, and a new AchievementData is set below, so no earlier
            // counter carries over into the next loop pass.
            SaveGameHelper.CreateNewSaveGame(new SaveGameSlot { fileName = "test.xml", locaId = "SAVESLOT_1" });
            _sd = Game.GetSaveData();
            _sd.achievementData = new AchievementData();
            // The achievements come back in hierarchy order, and the counters array in
            // EachAchievementIsFulfilledByItsOwnCounter must match that order entry by entry.
            return AchievementSystem.GetInstance().GetComponentsInChildren<Achievement>();
        }

        [Fact]
        public void ClaimingAFulfilledAchievementPaysItsRewardAndTheListScrolls()
        {
            string data = InGameOnSave();
            // The badge starts at 3, and after one claim it drops to 2 at the end of the test.
            Assert.True(Run.Shows("AchievementBadgeText: 3"));
            Player.Tap("AchievementButton");
            Player.Wait(1);
            // Element names start with their list index, which the taps below use to address a
            // row; index 0 is a banner, not an achievement.
            Assert.True(Run.Shows("[0BannerElement(Clone)]"));
            Assert.True(Run.Shows("Name: Dog friend I"));
            Assert.True(Run.Shows("Description: Find a new home for 2 dogs"));
            Assert.NotNull(Player.Find("1AchievementElement(Clone)/IconCheckbox"));
            Assert.NotNull(Player.Find("2AchievementElement(Clone)/BgDefault"));

            // Claiming pays 2 stars on top of the starting 30, appends id 3 after the already
            // claimed 1, and swaps the row's fulfilled background for a checkbox.
            Player.Tap("3AchievementElement(Clone)/BgFulfilled");
            Assert.Equal(32, Saved(data).stars);
            Assert.Equal(new[] { 1, 3 }, Saved(data).achievementData.completedAchievements);
            Assert.Equal("snd_AchievementUnlocked", Run.LastSound());
            Assert.NotNull(Player.Find("3AchievementElement(Clone)/IconCheckbox"));
            Assert.Null(Player.Find("3AchievementElement(Clone)/BgFulfilled"));

            // Dragging row 2 onto row 1 must scroll the list to a positive offset, and closing the
            // popup must store that offset under the popup's PlayerPrefs key.
            Player.Drag("2AchievementElement(Clone)/Name", "1AchievementElement(Clone)/Name");
            Player.Wait(1);
            Assert.True(Player.Find("AchievementList").GetComponent<UIElement>().offset.y > 0);
            Player.Tap("CloseButton");
            Player.Wait(1);
            Assert.True(PlayerPrefs.GetFloat("PopupAchievements(Clone)_scrollBackup") > 0);
            Assert.True(Run.Shows("AchievementBadgeText: 2"));
            Run.NoExceptions();
        }

        [Fact]
        public void BuyingADecorationShowsItAndTakesItsPrice()
        {
            string data = InGameOnSave();
            // Four items are listed and 2 are known, which leaves 2 new ones; once the shop is
            // closed, numKnownDecoItems becomes 4 and the badge goes away.
            Assert.True(Run.Shows("DecoBadgeText: 2"));
            Assert.Null(Player.Find("/DecorationManager/Fountain"));
            Player.Tap("DecoShopButton");
            Player.Wait(1);
            Assert.Equal(new[] { "Name: Swing", "Name: Fountain", "Name: Flower bed", "Name: Bench" }, Player.ScreenLines().Where(l => l.StartsWith("Name: ")));
            Assert.NotNull(Player.Find("1DecorationElement(Clone)/IconNew"));
            Assert.Null(Player.Find("2DecorationElement(Clone)/IconNew"));
            Assert.NotNull(Player.Find("3DecorationElement(Clone)/IconOwned"));

            // The Swing costs more than 30 stars, so the tap changes nothing in memory and spawns
            // no Swing.
            Player.Tap("0DecorationElement(Clone)/BgTooExpensive");
            Assert.Equal(30, Game.GetSaveData().stars);
            Assert.Null(Player.Find("/DecorationManager/Swing"));

            // The Fountain costs 25, taking the stars from 30 to 5; its bit is 4, so the mask
            // becomes 5 and the Bench's bit 0 is kept.
            Player.Tap("1DecorationElement(Clone)/BgAffordable");
            Assert.Equal(5, Saved(data).stars);
            Assert.Equal(1 | 4, Saved(data).decoBitmask);
            Assert.Equal("snd_Star", Run.LastSound());
            Assert.NotNull(Player.Find("/DecorationManager/Fountain"));
            Assert.NotNull(Player.Find("1DecorationElement(Clone)/IconOwned"));
            Assert.Null(Player.Find("BgAffordable"));

            Player.Tap("CloseButton");
            Player.Wait(1);
            Assert.True(Run.Logged("AdmobWrapper: ShowIntertitial()"));
            Assert.Equal(4, Game.GetSaveData().numKnownDecoItems);
            Assert.Null(Player.Find("DecoBadgeText"));
            Run.NoExceptions();
        }

        [Fact]
        public void EachAchievementIsFulfilledByItsOwnCounter()
        {
            // Run.Start brings up the scene without loading a save, and NewSave supplies one in
            // memory.
            Run.Start();
            // Each entry sets its own counter exactly to the threshold of the achievement at the
            // same index. BuyDeco sets the lowest decoAmount bits: for example, decoAmount 3 gives
            // (1 << 3) - 1 = 7.
            Action<SaveData, Achievement>[] counters =
            {
                (s, a) => s.achievementData.numClickedProf = ((ProfClickerAchievement)a).numClicks,
                (s, a) => s.achievementData.numPutWasteToBin = ((PutWasteToBin)a).numBuckets,
                (s, a) => s.npcMatchedAnimalsCount[(int)((SentAnimalsToNpc)a).animalType] = ((SentAnimalsToNpc)a).count,
                (s, a) => s.achievementData.totalStrokeDistance = ((StrokeMeter)a).strokeDistance,
                (s, a) => s.decoBitmask = (1 << ((BuyDeco)a).decoAmount) - 1,
                (s, a) => s.achievementData.perfectlyCaredDays = ((CaredDays)a).days,
                (s, a) => s.achievementData.numSuccessfulChildMatchings = ((ChildNpcMatching)a).numChildren,
                (s, a) => s.achievementData.perfectlyCleanedDays = ((CleanupDays)a).days,
                (s, a) => s.achievementData.numFetchedWater = ((FetchWater)a).numFetchedWater,
                (s, a) => s.achievementData.numHealedAnimals = ((HealedAnimals)a).numHealed,
                (s, a) => s.achievementData.bestNpcMatchingStreak = ((NpcMatchingStreak)a).numMatchedInARow,
                (s, a) => s.day = ((PlayedDays)a).days,
                (s, a) => s.achievementData.numPlayedBallGame = ((PlayedOutside)a).numPlayedBallGame,
            };
            Achievement[] all = NewSave(out SaveData sd);
            // This check keeps the array in step with the scene: an achievement added to the scene
            // without a setter here fails the count.
            Assert.Equal(counters.Length, all.Length);
            Assert.DoesNotContain(all, a => a.IsFulfilled());
            for (int i = 0; i < all.Length; i++)
            {
                // Each pass starts from a fresh save, so only counter i is set and achievement i
                // must be the only one fulfilled.
                all = NewSave(out sd);
                counters[i](sd, all[i]);
                Assert.Equal(new[] { all[i] }, all.Where(a => a.IsFulfilled()));
            }
        }

        [Fact]
        public void StateGoesFromDefaultToFulfilledToCompleted()
        {
            Run.Start();
            // The achievement's numClicks is its threshold and is reused below.
            ProfClickerAchievement prof = NewSave(out SaveData sd).OfType<ProfClickerAchievement>().First();
            Assert.Equal(AchievementState.Default, prof.CalculateCurrentState());
            sd.achievementData.numClickedProf = prof.numClicks;
            Assert.Equal(AchievementState.Fulfilled, prof.CalculateCurrentState());
            // The id may sit anywhere in the array, so the unrelated 99 in front of it makes no
            // difference. Completed takes precedence even though the counter still fulfils the
            // achievement.
            sd.achievementData.completedAchievements = new[] { 99, prof.id };
            Assert.Equal(AchievementState.Completed, prof.CalculateCurrentState());
        }
    }
}
