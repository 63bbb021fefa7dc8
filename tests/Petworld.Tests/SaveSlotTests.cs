/*
 * Drives the save-slot menu end to end through Run and Player: each test starts the shipped scene
 * in its own data folder, taps buttons by name and checks the log, the screen lines and the files
 * under Savegames. Tap asserts that each tap hit something and then waits a second, so every check
 * reads a settled menu. The first test walks a new game, a second slot, a reload and a delete; the
 * second checks that old save layouts are padded and their quest handed to the tutorial; the third
 * covers unreadable, missing and unwritable save files.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Petworld.Tests
{
    public class SaveSlotTests
    {
        /// <summary>
        /// A tap that hits nothing fails the test right here, not at a later assertion, and the
        /// one-second wait lets the menu finish reacting before the next check.
        /// </summary>
        private static void Tap(string _name)
        {
            Assert.True(Player.Tap(_name));
            Player.Wait(1);
        }

        /// <summary>
        /// Slot N is stored as savegameN.xml under the data folder's Savegames directory, so Slot1
        /// maps to savegame1.xml.
        /// </summary>
        private static string SaveFile(string _data, string _name)
        {
            return Path.Combine(_data, "Savegames", _name);
        }

        [Fact]
        public void NewGameHomeSecondSlotLoadAndDelete()
        {
            string data = Run.Start();
            // no save at all: the first slot starts at once
            Tap("PlayButton");
            Assert.True(Run.Logged("create new game: savegame1.xml"));
            Assert.True(Game.GetMenuController().isIngame);
            Assert.True(Run.Shows("DayText: Day 1"));
            // the tutorial's first quest spawned the dog and opened its dialog
            Tap("QuestContinue");
            // Setting the day to 3 by hand lets the slot list and the reload be told apart from a
            // fresh Day 1.
            Game.GetDayCycle().day = 3;
            // The id is kept so that, after the reload, the check is for this same animal and not
            // just any dog.
            int dogId = Game.GetAnimalFactory().animals[0].props.id;

            Tap("HomeButton");
            // Going home writes the save; the absent savegame1.xml_temp shows the write through
            // the temp file was completed.
            Assert.True(File.Exists(SaveFile(data, "savegame1.xml")));
            Assert.False(File.Exists(SaveFile(data, "savegame1.xml_temp")));
            Assert.False(Game.GetMenuController().isIngame);

            Tap("PlayButton");
            Assert.True(Run.Shows("Slot1Text: Shelter 1"));
            Assert.True(Run.Shows("Slot1Day: 3"));
            Assert.True(Run.Shows("Slot2Text: New game"));
            // An empty slot offers no delete button.
            Assert.False(Run.Shows("[Slot2Delete]"));
            Tap("Slot2");
            Assert.Equal("Shelter 2", Game.GetSaveData().name);
            Tap("QuestContinue");
            Tap("HomeButton");
            Assert.True(File.Exists(SaveFile(data, "savegame2.xml")));

            // a used slot loads its save and shows the news first
            Tap("PlayButton");
            Tap("Slot1");
            Assert.Equal("Shelter 1", Game.GetSaveData().name);
            Assert.Equal(3, Game.GetDayCycle().day);
            Assert.Contains(Game.GetAnimalFactory().animals, a => a.props.id == dogId);
            Assert.True(Run.Shows("[NewsCloseButton]"));
            // While the news popup is open, the in-game menu stays hidden.
            Assert.False(Run.Shows("[HomeButton]"));
            Tap("NewsCloseButton");
            Assert.True(Run.Shows("DayText: Day 3"));

            Tap("HomeButton");
            Tap("PlayButton");
            Tap("Slot2Delete");
            Assert.True(Run.Shows("ConfirmText: Delete this shelter for ever?"));
            // Declining the confirm closes it and leaves the file in place.
            Tap("NoButton");
            Assert.False(Run.Shows("ConfirmText"));
            Assert.True(File.Exists(SaveFile(data, "savegame2.xml")));
            Tap("Slot2Delete");
            Tap("YesButton");
            Assert.False(File.Exists(SaveFile(data, "savegame2.xml")));
            Assert.True(Run.Shows("Slot2Text: New game"));
            Assert.True(Run.Shows("Slot1Text: Shelter 1"));
            Run.NoExceptions();
        }

        [Fact]
        public void OldSavesAreMigrated()
        {
            // as an older version wrote it: short count arrays, no achievement data, a quest of the old quest system
            Run.Load(new SaveData { day = 4, npcMatchedAnimalsCount = new[] { 5, 6 }, npcFailedAnimalsCount = new int[0], questId = 3 });
            Assert.True(Game.GetMenuController().isIngame);

            SaveData sd = Game.GetSaveData();
            // Count arrays shorter than 16 are padded with zeros: the 2 saved values plus 14
            // zeros, while an empty array becomes 16 zeros.
            Assert.Equal(new[] { 5, 6 }.Concat(new int[14]), sd.npcMatchedAnimalsCount);
            Assert.Equal(new int[16], sd.npcFailedAnimalsCount);
            Assert.Empty(sd.achievementData.completedAchievements);
            // the old quest system was played: the tutorial is skipped
            Assert.True(Run.Logged("skipping tutorial"));
            // The old questId is cleared and the tutorial jumps to its last quest, so it is no
            // longer active.
            Assert.Equal(0, sd.questId);
            Assert.Equal(PetworldTutorial.lastQuest, sd.tutorialQuestId);
            Assert.False(Game.GetTutorial().IsActive());
            Assert.Equal(4, Game.GetDayCycle().day);
            Run.NoExceptions();

            // fields that an old save could leave null (the xml reader keeps the initializers)
            sd = new SaveData { npcMatchedAnimalsCount = null, purchasedAnimalIds = null, giftIds = null, achievementData = new AchievementData { completedAchievements = null } };
            // ApplySaveData is called directly on an object built in code, because the nulls have
            // to be set by hand; it replaces them with empty collections.
            sd.ApplySaveData();
            Assert.Equal(new int[16], sd.npcMatchedAnimalsCount);
            Assert.Empty(sd.purchasedAnimalIds);
            Assert.Empty(sd.giftIds);
            Assert.Empty(sd.achievementData.completedAchievements);
            Assert.Equal(0, sd.tutorialQuestId);
        }

        [Fact]
        public void BrokenAndMissingSaveFiles()
        {
            string data = Run.NewData();
            Directory.CreateDirectory(Path.Combine(data, "Savegames"));
            // Slot 3 holds text that is not XML, and slot 1 has no file at all.
            File.WriteAllText(SaveFile(data, "savegame3.xml"), "this is not xml");
            Run.Start(data);
            // A missing file loads as null and is only logged.
            Assert.Null(SaveGameManager.LoadSaveGame("savegame1.xml", typeof(SaveData)));
            Assert.True(Run.Logged("savegame file does not exist"));

            // a file exists, so the list is shown: the broken slot reads as empty with 0
            Tap("PlayButton");
            Assert.True(Run.Logged("savegame seems to be corrupted: savegame3.xml"));
            Assert.True(Run.Shows("Slot3Text: New game"));
            Assert.True(Run.Shows("Slot3Day: 0"));
            // The broken slot still offers delete, unlike an empty slot, because a file is there.
            Assert.True(Run.Shows("[Slot3Delete]"));
            Assert.False(Game.GetMenuController().isIngame);
            // a tap starts a new game there
            Tap("Slot3");
            Assert.True(Run.Logged("create new game: savegame3.xml"));
            Assert.True(Game.GetMenuController().isIngame);

            // a save that cannot be written keeps the last one
            Tap("QuestContinue");
            string last = File.ReadAllText(SaveFile(data, "savegame3.xml"));
            // A directory at the temp path makes writing the temp file fail, so the real save must
            // keep its earlier content.
            Directory.CreateDirectory(SaveFile(data, "savegame3.xml_temp"));
            Tap("HomeButton");
            Assert.Equal(last, File.ReadAllText(SaveFile(data, "savegame3.xml")));
            Assert.DoesNotContain(Player.log, l => l.StartsWith("Exception"));
        }
    }
}
