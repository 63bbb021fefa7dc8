/*
 * xUnit tests that load a save or start the game through Run, drive it with Player's taps, swipes,
 * drags, pinches, key presses and waits, and then assert on the camera, the shown UI text, the log
 * and the save data. Each test loads its own state first, because the camera, door, radio and gift
 * objects are looked up in the scene it builds. Private members are reached by reflection, and the
 * one static flag a test sets is reset in a finally block.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Petworld.Tests
{
    public class WorldTests
    {
        /// <summary>
        /// Fetched again on every access, so each test sees the instance that exists after its own
        /// Run.Load or Run.Start.
        /// </summary>
        static CameraControl Cam { get { return CameraControl.GetInstance(); } }
        /// <summary>
        /// Looks the object up by path and returns its CameraTarget; the result is
        /// null-dereferenced if the object is missing.
        /// </summary>
        static CameraTarget TargetOf(string _name) { return Player.Find(_name).GetComponent<CameraTarget>(); }

        [Fact]
        public void TapZoomsToABoxAndSwipeUpBackKeyAndUpButtonReturn()
        {
            Run.Load(CareTests.WithBello());
            Assert.True(Cam.IsInOverview());
            // The two-step wait after each tap or swipe lets the camera fly finish before its
            // state is checked.
            Player.Tap("Box_Dog");
            Player.Wait(2);
            Assert.True(Cam.IsAtTarget(TargetOf("Box_Dog")));
            Assert.True(Run.Shows("NameText: Bello"));
            Assert.True(Run.Shows("ConditionBar: "));
            Assert.True(Run.Shows("[SwipeUp]"));
            Assert.True(Run.Shows("[StrokeButton]"));
            // the listener moves in to the pose
            Assert.True(Vector3.Distance(Player.Find("Listener").transform.position, Player.Find("Box_Dog/Targets/Pose").transform.position) < 0.01f);

            // Swiping up leaves the box; the autosave log line shows that leaving a box saves the
            // game.
            Player.Swipe("up");
            Player.Wait(2);
            Assert.True(Cam.IsInOverview());
            Assert.True(Run.Logged("autosaving game"));
            Assert.False(Run.Shows("NameText: Bello"));

            Player.Tap("Box_Dog");
            Player.Wait(2);
            // Escape is a third way out and logs its own message before the camera moves.
            Player.Key(KeyCode.Escape);
            Assert.True(Run.Logged("swipe away from box by back button"));
            Player.Wait(2);
            Assert.True(Cam.IsInOverview());

            Player.Tap("Box_Dog");
            Player.Wait(2);
            Player.Tap("SwipeUp");
            Player.Wait(2);
            Assert.True(Cam.IsInOverview());
            Run.NoExceptions();
        }

        [Fact]
        public void SwipesFollowTheRowAndAnUnboughtTypeSwipesBackToItsStoreItem()
        {
            Run.Load(new SaveData { tutorialQuestId = 22 });
            Player.Tap("Box_Dog");
            Player.Wait(2);
            Assert.True(Run.Shows("EmptyText: No animal lives here yet."));
            // the first box has no previous one
            Player.Swipe("right");
            Player.Wait(2);
            Assert.True(Cam.IsAtTarget(TargetOf("Box_Dog")));

            Player.Swipe("left");
            // Checked before the wait: the swipe sets nextTarget to the cat box at once, but
            // because cats are not bought the flight ends in the overview with the cat store page
            // open.
            Assert.Equal(TargetOf("Box_Cat"), Cam.nextTarget);
            Player.Wait(2);
            Assert.True(Cam.IsInOverview());
            Assert.Equal(Store.IngameStoreUI.StoreState.store, Store.IngameStoreUI.state);
            Assert.True(Run.Shows("StoreTitle: Cats move into your shelter"));
            Assert.False(Run.Shows("EmptyText"));
            // Closes the store so that the test ends with no UI left open.
            Player.Tap("StoreCloseButton");
            Player.Wait(2);
            Run.NoExceptions();
        }

        [Fact]
        public void ADragThatStartsOnAButtonLeavesTheCameraAlone()
        {
            Run.Load(new SaveData { tutorialQuestId = 22 });
            Transform move = Cam.moveTarget.transform;
            Vector3 start = move.position;
            Vector2 button = Player.PointOf(Player.Find("InventoryToggle"));
            // A ten-step drag that starts on the inventory button must not pan the camera, even
            // though it ends over the world.
            Player.DragPoints(button, button + new Vector2(-200, 250), 10);
            Player.Wait(1);
            Assert.Equal(start, move.position);
            Assert.True(Cam.IsInOverview());

            // the same drag on the world moves it
            Player.DragPoints(button + new Vector2(-100, 200), button + new Vector2(-300, 450), 10);
            Player.Wait(1);
            Assert.NotEqual(start, move.position);
            Run.NoExceptions();
        }

        [Fact]
        public void OverviewDragsStayInTheCameraAreaAndPinchesSetTheHeight()
        {
            Run.Load(new SaveData { tutorialQuestId = 22 });
            Transform move = Cam.moveTarget.transform;
            Bounds area = Player.Find("CameraArea").GetComponent<BoxCollider>().bounds;
            for (int i = 0; i < 6; i++)
            {
                // Six right-to-left drags push the camera past the right edge, so it must come to
                // rest exactly on the area's max x, compared to three decimals.
                Player.DragPoints(new Vector2(900, 400), new Vector2(100, 400), 5);
            }
            Player.Wait(2);
            Assert.Equal(area.max.x, move.position.x, 3);

            for (int i = 0; i < 12; i++)
            {
                // Twelve pinches each way run past both height limits, so the asserts show the
                // height is clamped at 4 and 13.
                Player.Pinch(true);
            }
            Player.Wait(1);
            Assert.Equal(4f, move.position.y, 3);
            for (int i = 0; i < 12; i++)
            {
                Player.Pinch(false);
            }
            Player.Wait(1);
            Assert.Equal(13f, move.position.y, 3);

            // at a box the camera does not move
            Player.Tap("Box_Dog");
            Player.Wait(2);
            // Camera.main is compared rather than moveTarget, because at a box the camera follows
            // the target and not the overview rig.
            Vector3 atBox = Camera.main.transform.position;
            Player.DragPoints(new Vector2(300, 400), new Vector2(300, 440), 5);
            Player.Pinch(true);
            Player.Wait(1);
            Assert.Equal(atBox, Camera.main.transform.position);
            Run.NoExceptions();
        }

        [Fact]
        public void FadeSpeedComesFromTheTargetsOrTheDefault()
        {
            Run.Start();
            CameraControl cam = Cam;
            // The private GetFadeSpeed takes no arguments and reads currentTarget and nextTarget
            // from the camera itself.
            MethodInfo speed = typeof(CameraControl).GetMethod("GetFadeSpeed", BindingFlags.NonPublic | BindingFlags.Instance);
            CameraTarget from = cam.currentTarget, to = TargetOf("Box_Dog");
            cam.nextTarget = to;
            // With neither target setting a speed, the default of 6 is used; the next asserts show
            // that to=2 alone gives 2, from=3 then wins over to=2, the slower-if-ambiguous flag
            // picks the smaller 2, and setting to=-1 counts as unset, which leaves 3.
            Assert.Equal(6f, speed.Invoke(cam, null));
            to.fadeSpeedTo = 2;
            Assert.Equal(2f, speed.Invoke(cam, null));
            from.fadeSpeedFrom = 3;
            Assert.Equal(3f, speed.Invoke(cam, null));
            cam.useSlowerFadeSpeedIfAmbiguous = true;
            Assert.Equal(2f, speed.Invoke(cam, null));
            to.fadeSpeedTo = -1;
            Assert.Equal(3f, speed.Invoke(cam, null));
        }

        [Fact]
        public void DoorsToggleAndAMuteButtonPlaysAlone()
        {
            Run.Load(CareTests.WithBello());
            Door door = Player.Find("ShelterDoor").GetComponent<Door>();
            Player.Tap("ShelterDoor");
            Assert.True(door.GetOpen());
            Assert.True(door.GetComponent<Animation>().IsPlaying("open"));
            // no toggling while it moves
            Player.Tap("ShelterDoor");
            Assert.True(door.GetOpen());
            Player.Wait(1);
            Player.Tap("ShelterDoor");
            Assert.False(door.GetOpen());

            AudioSource radio1 = Player.Find("Radio1").GetComponent<AudioSource>(), radio2 = Player.Find("Radio2").GetComponent<AudioSource>();
            Player.Tap("Radio1");
            Assert.True(radio1.isPlaying);
            Assert.True(Player.Find("Radio1/On") != null && Player.Find("Radio1/Off") == null);
            // Starting one radio stops the other, and a second tap on the playing radio turns it
            // off.
            Player.Tap("Radio2");
            Assert.True(radio2.isPlaying);
            Assert.False(radio1.isPlaying);
            Player.Tap("Radio2");
            Assert.False(radio2.isPlaying);
            Run.NoExceptions();
        }

        [Fact]
        public void AChristmasGiftPaysItsStarsOncePerSave()
        {
            FieldInfo xmas = typeof(Gift).GetField("DEBUG_XMAS_NOW", BindingFlags.NonPublic | BindingFlags.Static);
            // The private static flag forces the Christmas gift to appear; the finally block
            // clears it so that it cannot leak into other tests.
            xmas.SetValue(null, true);
            try
            {
                string data = Run.Load(new SaveData { tutorialQuestId = 22, stars = 2 });
                Player.Tap("Gift");
                // Starting from 2 stars, opening the gift gives 7 and records gift id 1 in the
                // save.
                Assert.Equal(7, Game.GetSaveData().stars);
                Assert.Equal(new[] { 1 }, Game.GetSaveData().giftIds);
                Assert.Null(Player.Find("GiftBox"));
                Assert.NotNull(Player.Find("GiftOpen"));

                // Leaving to the menu and loading Slot1 again brings back the same save, so the
                // second tap must find id 1 recorded and pay nothing.
                Player.Key(KeyCode.Escape);
                Player.Wait(2);
                Player.Tap("PlayButton");
                Player.Wait(1);
                Player.Tap("Slot1");
                Player.Wait(1);
                Player.Tap("Gift");
                Assert.Equal(7, Game.GetSaveData().stars);
                Run.NoExceptions();
            }
            finally
            {
                xmas.SetValue(null, false);
            }
        }
    }
}
