using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

namespace Petworld.Tests
{
    /// <summary>
    /// The tutorial tests: each one plays like a player or loads a save at a given quest id and
    /// state. It then checks the dialog, the hint, the gates and the saved progress.
    /// </summary>
    public class TutorialTests
    {
        static PetworldTutorial Tutorial { get { return Game.GetTutorial(); } }
        /// <summary>
        /// Asserts that the tap hit its object, then waits half a second so the screen catches up
        /// before the next check.
        /// </summary>
        static void Tap(string _name) { Assert.True(Player.Tap(_name)); Player.Wait(0.5f); }
        static bool Dialog(string _text) { return Run.Shows("QuestText: " + _text); }

        /// <summary>
        /// Starts from the save with Bello so the dog box has its animal; only the quest id and
        /// state are changed.
        /// </summary>
        static SaveData At(int _quest, QuestState _state)
        {
            SaveData sd = CareTests.WithBello();
            sd.tutorialQuestId = _quest;
            sd.tutorialQuestState = _state;
            return sd;
        }

        /// <summary>
        /// Reads slot 1's save back from disk, so the check sees what was written, not the live
        /// save data. The stream is closed even if deserialising throws.
        /// </summary>
        static T Saved<T>(string _data, System.Func<SaveData, T> _get)
        {
            using (FileStream f = File.OpenRead(Path.Combine(_data, "Savegames", "savegame1.xml"))) return _get((SaveData)new XmlSerializer(typeof(SaveData)).Deserialize(f));
        }

        [Fact]
        public void ANewGamePlaysTheQuestsThroughDialogHintAndConditions()
        {
            // statics outlive a scene load: a news popup left open by another test holds back the quest dialog, a stroke game the swipe
            typeof(NewsPopup).GetField("show", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            SwipeBehaviorZoomTo.isEnabled = true;
            // Keep the data directory: the save on disk is read from it below.
            string data = Run.Start();
            Tap("PlayButton");
            Player.Wait(1);

            // quest 0 has started: its start action brought Bello, its text is in the dialog, the gates are shut
            Assert.True(Dialog("Welcome to your animal shelter!"));
            Assert.Equal("snd_ButtonMelmenixDialogOpen", Run.LastSound());
            Assert.NotNull(Player.Find("0_Dog_Bello"));
            Assert.False(ClickBehaviorZoomTo.isEnabled || Professor.isEnabled || DayCycle.isEnabled);
            Assert.Null(Player.Find("DogTreat"));
            Assert.False(Run.Shows("[ShopButton]"));

            Tap("QuestContinue");
            Assert.True(Run.Shows("hintText: Tap the dog box."));
            // The continue closes the dialog; from here only the hint shows until the condition
            // holds.
            Assert.False(Dialog(""));

            // the click condition; no finished text: the finish action zooms to the box and quest 1 starts
            Tap("Box_Dog");
            Player.Wait(1);
            Assert.True(Dialog("This is Bello."));
            // Quest 1's start turned the click zoom back on.
            Assert.True(ClickBehaviorZoomTo.isEnabled);
            // the back key continues the dialog
            Player.Key(KeyCode.Escape);
            Player.Wait(2);
            Assert.Equal("Box_Dog", CameraControl.GetInstance().currentTarget.name);
            Assert.True(Run.Shows("hintText: Drag the dog food from the shelf into your inventory."));

            // Back to the overview first; the shelf is only tapped from there.
            Player.Swipe("up");
            Player.Wait(2);
            Tap("ShelfContainer");
            Player.Wait(2);
            Player.Drag("DogFood/model", "Inventory");
            Player.Wait(0.5f);
            Assert.True(Dialog("Well done! The dog food is in your inventory."));
            Tap("QuestContinue");
            Assert.True(Dialog("Now go to Bello's box"));
            // Quest 2 is already written to disk while its dialog is still open.
            Assert.Equal(2, Saved(data, s => s.tutorialQuestId));

            Tap("QuestContinue");
            Player.Swipe("up");
            Player.Wait(2);
            Tap("Box_Dog");
            Player.Wait(2);
            Player.Drag("DogFood/item", "Box_Dog");
            Player.Wait(0.5f);
            Assert.True(Dialog("Yum! Bello is full and happy."));
            Tap("QuestContinue");
            Assert.True(Dialog("Hello, I am the Professor!"));
            Assert.True(Professor.isEnabled);

            // quest 3 holds at once and has no finished text: quest 4 follows, with all items
            Tap("QuestContinue");
            Assert.True(Dialog("Good dogs get a treat."));
            Assert.NotNull(Player.Find("DogTreat"));
            // Quest 4 stays in Starting while its dialog is open.
            Assert.Equal(QuestState.Starting, Tutorial.GetActiveQuest().state);
            Assert.True(Tutorial.IsActive());
            Run.NoExceptions();

            // the board quest finishes as the board closes
            Run.Load(At(7, QuestState.InProgress));
            Tap("Box_Dog");
            Player.Wait(2);
            Tap("Box_Dog/InspectionBoard");
            Tap("CloseButton");
            // The quest reads Finished, not yet replaced, while its finished text shows.
            Assert.Equal(QuestState.Finished, Tutorial.GetActiveQuest().state);
            Assert.True(Dialog("Bello is healthy."));
        }

        [Fact]
        public void TheProfessorTalksOnceTheTutorialLetsHim()
        {
            // At quest 2 the Professor is still switched off: the tap only logs and opens no
            // popup.
            Run.Load(At(2, QuestState.InProgress));
            Tap("Professor");
            Assert.True(Run.Logged("pros is disabled by quest"));
            Assert.Null(Game.GetMenuController().GetPopup());

            Run.Load(At(4, QuestState.InProgress));
            Tap("Professor");
            // The count starts at zero in this save, so one tap counts once.
            Assert.Equal(1, Game.GetSaveData().achievementData.numClickedProf);
            // His text must be localised: no line may carry the unknown key marker.
            Assert.Contains(Player.ScreenLines(), l => l.StartsWith("QuestText: ") && !l.Contains("UNKNOWN_LOCA_"));
            // his dialog's continue leaves the quest in progress
            Tap("QuestContinue");
            Assert.Null(Game.GetMenuController().GetPopup());
            Assert.True(Run.Shows("hintText: Drag the dog treat onto Bello."));
            Assert.Equal(4, Tutorial.GetActiveQuest().id);
            Run.NoExceptions();
        }

        [Fact]
        public void ALoadStartsAQuestInStateNoneAgainAndASkipFinishesIt()
        {
            // State None makes the load run the quest's start: the start action brings Bello and
            // the dialog opens.
            Run.Load(new SaveData { tutorialQuestId = 0, tutorialQuestState = QuestState.None });
            Assert.NotNull(Player.Find("0_Dog_Bello"));
            Assert.True(Dialog("Welcome to your animal shelter!"));

            // in progress: no start action again, the hint instead of the dialog
            Run.Load(new SaveData { tutorialQuestId = 0, tutorialQuestState = QuestState.InProgress });
            Assert.Null(Player.Find("0_Dog_Bello"));
            Assert.True(Run.Shows("hintText: Tap the dog box."));

            // a skip runs the finish actions (the zoom to the dog box) and starts the next quest
            Tutorial.skipCurrentQuest = true;
            Player.Wait(0.5f);
            Assert.False(Tutorial.skipCurrentQuest);
            Assert.True(Run.Logged("new camera target: Box_Dog"));
            Assert.Equal(1, Game.GetSaveData().tutorialQuestId);
            Assert.True(Dialog("This is Bello."));
            Run.NoExceptions();
        }

        [Fact]
        public void AfterTheLastQuestTheNewsMessageShowsOnceAndTheNewsPopupUpToItsCount()
        {
            // Loaded at the last quest so the tutorial has nothing left to play; the returned
            // directory is started twice below.
            string data = Run.Load(new SaveData { tutorialQuestId = PetworldTutorial.lastQuest });
            // Two starts from the same data: the first shows the news message, the second must
            // find its PlayerPrefs key and skip it.
            for (int load = 0; load < 2; load++)
            {
                Run.Start(data);
                // the scene has no news message; set before the tutorial wakes at the load
                Tutorial.locaNewsMessage = "PROF_0";
                Tutorial.keyNewsMessage = "tutorial_news";
                Tap("PlayButton");
                Tap("Slot1");
                // the news popup (second and third of its three) hides the menu, the message waits for it
                Assert.True(Run.Shows("[NewsCloseButton]"));
                Assert.False(Run.Shows("[HomeButton]") || Dialog(""));
                Tap("NewsCloseButton");
                Player.Wait(1);
                Assert.True(Run.Shows("[HomeButton]"));
                Assert.Equal(load == 0, Dialog("Fresh water every day keeps the animals happy."));
                if (load == 0)
                {
                    Tap("QuestContinue");
                    // The key is written once the message is continued, and it outlives the
                    // reload.
                    Assert.True(PlayerPrefs.HasKey("tutorial_news"));
                }
                // With no quest left the tutorial switches itself off and the shop button is open.
                Assert.False(Tutorial.enabled || Tutorial.IsActive() || Dialog(""));
                Assert.True(Run.Shows("[ShopButton]"));
            }
            // A third entry: the popup has used up its count and the menu shows at once.
            Tap("HomeButton");
            Tap("PlayButton");
            Tap("Slot1");
            Assert.False(Run.Shows("[NewsCloseButton]"));
            Assert.True(Run.Shows("[HomeButton]"));
            Run.NoExceptions();
        }
    }
}
