using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Petworld.Tests
{
    /// <summary>
    /// The end-of-day flow: the clock, the report's three bars and the first visitor, each starting
    /// from a fresh save.
    /// </summary>
    public class DayTests
    {
        static Popup Popup() { return Game.GetMenuController().GetPopup(); }
        static float Bar(string _name) { return Player.Find(_name).GetComponent<UIProgressBar>().fill; }
        static string Report() { return Player.ScreenLines().First(l => l.StartsWith("ReportText: ")); }

        /// <summary>
        /// Leaves the report popup open so the tests can read its bars and text before closing it.
        /// </summary>
        static void EndTheDay()
        {
            Player.Tap("EndDay");
            Player.Wait(1);
            Player.Tap("ContinueButton");
            Player.Wait(1);
        }

        [Fact]
        public void TheClockEndsTheDayWithAReportNewAnimalsAndTheNextDay()
        {
            Run.Load(new SaveData { tutorialQuestId = 22 });
            DayCycle cycle = Game.GetDayCycle();
            Assert.True(Run.Shows("DayText: Day 1"));
            Assert.True(Run.Shows("TimeText: 08:0"));

            // the tutorial sets this static on every load; before its questIdEndDayEnabled the clock does nothing
            DayCycle.isEnabled = false;
            Player.Tap("EndDay");
            Player.Wait(1);
            Assert.True(Run.Logged("day cycle and dayend are disabled by quest"));
            Assert.Null(Popup());
            DayCycle.isEnabled = true;

            Player.Tap("EndDay");
            Player.Wait(1);
            Assert.Equal(PopupType.DayEnd, Popup().type);
            // the popup pauses the day
            float ms = cycle.accumulatedMs;
            Player.Wait(2);
            Assert.Equal(ms, cycle.accumulatedMs);

            Player.Tap("ContinueButton");
            Player.Wait(1);
            Assert.Equal(PopupType.DayReport, Popup().type);
            Assert.True(Run.Shows("DayText: Day 2"));
            Assert.True(Run.Logged("[AdMob] interstitial shown"));
            // a free dog box got a new animal, named in the report
            Animal newcomer = Assert.Single(Game.GetAnimalFactory().animals);
            Assert.Equal("Box_Dog", newcomer.GetBox().name);
            Assert.Contains(LocaManager.GetString(newcomer.props.nameLocaId), Report());

            Player.Tap("CloseButton");
            Player.Wait(1);
            Assert.Null(Popup());
            // After the report closes, GetTimeHours counts from the new day's start; 0.01 to 0.1
            // hours is 36 seconds to 6 minutes of game time.
            Assert.InRange(cycle.GetTimeHours(), 0.01f, 0.1f);
            Run.NoExceptions();
        }

        [Fact]
        public void TheReportRatesMatchingCareAndTheInventory()
        {
            // no animals: perfect care; one match, no failure; the dirt bucket binned and the inventory empty
            SaveData save = new SaveData { tutorialQuestId = 22, itemSlots = new[] { 4 } };
            save.npcMatchedAnimalsCount[0] = 1;
            Run.Load(save);
            Player.Tap("ShelfContainer");
            Player.Wait(2);
            // Binning the bucket empties the inventory, so the inventory bar can reach 1.
            Player.Drag("DirtBucket/item", "Recycler");
            Player.Swipe("up");
            Player.Wait(2);
            EndTheDay();
            Assert.Equal(new[] { 1f, 1f, 1f }, new[] { Bar("BarMatching"), Bar("BarCare"), Bar("BarInventory") });
            Assert.Contains("Yesterday was perfect!", Report());
            AchievementData done = Game.GetSaveData().achievementData;
            Assert.Equal(1, done.perfectlyCleanedDays);
            Assert.Equal(1, done.perfectlyCaredDays);

            // Bello, and the dirt bucket left in the inventory: half the inventory rating is lost
            Run.Load(CareTests.WithBello(4));
            Animal bello = Player.Find("0_Dog_Bello").GetComponent<Animal>();
            // Read before the day end, because the day end changes his properties (checked below).
            float care = bello.props.GetOverallAnimalCondition();
            EndTheDay();
            Assert.Equal(0f, Bar("BarMatching"));
            Assert.Equal(care, Bar("BarCare"), 3);
            // One of six slots taken rates 5/6, and the dirt bucket left behind takes off 0.5, so
            // 0.833 - 0.5 = 0.333.
            Assert.Equal(5f / 6f - 0.5f, Bar("BarInventory"), 3);
            Assert.Equal(0, Game.GetSaveData().achievementData.perfectlyCleanedDays);
            Assert.Equal(0, Game.GetSaveData().achievementData.perfectlyCaredDays);
            // the day end takes its toll on the animals and empties the inventory
            Assert.Equal("[weight=2 furcare=1 activity=3 attitude=5 health=10]", bello.props.properties.ToString());
            Assert.Equal(0, Inventory.GetVisibleItemCount());

            // a full inventory rates nothing
            Run.Load(CareTests.WithBello(1, 2, 3, 5, 6, 8));
            EndTheDay();
            Assert.Equal(0f, Bar("BarInventory"));
            Run.NoExceptions();
        }

        [Fact]
        public void TheFirstNpcWaitsForTheNpcStartTimeThenItsPortraitShows()
        {
            Run.Load(new SaveData { tutorialQuestId = 22, npcsEnabled = true });
            DayCycle cycle = Game.GetDayCycle();
            // The visitor is picked at load, before any time passes.
            Npc npc = NpcManager.GetNpc(cycle.npcId);
            // only visitors who want a type the player has
            Assert.Contains(AnimalType.Dog, npc.wantedAnimals);

            // made at 08:00, it does not come after npcSpawnDelay (08:30) but at npcStartTime (09:30)
            Player.Wait(60);
            // After 60 s the clock reads 09:2x, still short of npcStartTime, so there is no
            // portrait yet.
            Assert.True(Run.Shows("TimeText: 09:2"));
            Assert.Null(Player.Find("NpcPortrait"));
            Player.Wait(8);
            Assert.True(Run.Shows("TimeText: 09:3"));
            UIButton portrait = Player.Find("NpcPortrait").GetComponent<UIButton>();
            Assert.Equal(npc.portrait, portrait.textureIdle);
            Assert.Equal("snd_NpcCame", Run.LastSound());
            Run.NoExceptions();
        }
    }
}
