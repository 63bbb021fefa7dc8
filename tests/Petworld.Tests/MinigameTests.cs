/*
 * Plays the shelter's minigames end to end with simulated taps and drags: stroking and brushing,
 * the health inspection, ball play outdoors, and the visitor who adopts an animal. Each test
 * builds a save with Load, which starts from CareTests.WithBello and sets the first animal's
 * prefab and health, the waiting visitor and the item slots, then loads it and waits a second. The
 * helpers look objects up by scene path and read the animal in the first box, the active minigame,
 * the save and its achievement counters. The tests check those values after each step. Most tests
 * end with Run.NoExceptions, so an error logged during play fails them.
 */
using UnityEngine;
using Xunit;

namespace Petworld.Tests
{
    public class MinigameTests
    {
        /// <summary>
        /// Index into the save's per-animal-type counters.
        /// </summary>
        const int DOG = (int)AnimalType.Dog;

        // Bello (0) or Luna (1, fleas) at a health, an NPC waiting (-1: none), item slots
        static void Load(int _prefab, int _health, int _npc, params int[] _slots)
        {
            // statics outlive a scene load: a stroke game cut short leaves box zooming off
            ClickBehaviorZoomTo.isEnabled = true;
            SaveData save = CareTests.WithBello(_slots);
            save.animalData[0].prefabId = _prefab;
            save.animalData[0].properties.health = _health;
            // A negative _npc both turns visitors off and is stored as the id.
            save.npcsEnabled = _npc >= 0;
            save.npcId = _npc;
            Run.Load(save);
            // The second of waiting after the load gives the scene time before any input.
            Player.Wait(1);
        }

        /// <summary>
        /// The animal in the first box. Once the visitor has taken it, this answers null.
        /// </summary>
        static Animal Dog() { return Game.GetAnimalFactory().boxes[0].GetAnimal(); }
        static GameObject Active() { return MinigameManager.GetActiveGame(); }
        static SaveData Save() { return Game.GetSaveData(); }
        static AchievementData Stats() { return Save().achievementData; }
        /// <summary>
        /// Finds an object by name or path and reads its component of type T.
        /// </summary>
        static T Get<T>(string _name) { return Player.Find(_name).GetComponent<T>(); }
        static CameraControl Cam() { return CameraControl.GetInstance(); }
        /// <summary>
        /// Each tap is followed by a wait, one second unless given, so the next step sees its
        /// result.
        /// </summary>
        static void Tap(string _name, float _wait = 1) { Player.Tap(_name); Player.Wait(_wait); }
        // an item dropped on the meadow at x, clear of the box doors
        static void Drop(Item _item, float _x) { Player.DragPoints(Player.PointOf(_item.gameObject), Camera.main.WorldToScreenPoint(new Vector3(_x, 0.1f, 9.5f)), 10, 0.5f); }
        /// <summary>
        /// Each text is also passed as the assertion message, so a failure names the one that is
        /// missing.
        /// </summary>
        static void See(params string[] _ts) { foreach (string t in _ts) Assert.True(Run.Shows(t), t); }

        static void Stroke(int _times)
        {
            // Stops as soon as no minigame is active, so a count larger than needed does no harm.
            for (int i = 0; i < _times && Active() != null; i++)
            {
                // Each stroke drags across the dog's screen point from 90 px left to 90 px right,
                // 180 px in all.
                Vector2 dog = Player.PointOf(Dog().gameObject), d = new Vector2(90, 0);
                Player.DragPoints(dog - d, dog + d, 6);
            }
        }

        [Fact]
        public void StrokingAndBrushingAtThePoseFillTheBar()
        {
            Load(0, 10, -1);
            Tap("Box_Dog", 2);
            // With no brush in the slots, the brush button only shows a notice, which is closed
            // before stroking.
            Tap("BrushButton");
            See("NotifyText: Take a brush from the shelf first.");
            Tap("CloseButton");

            Tap("StrokeButton");
            // The stroke game puts the camera on the box's StrokeCam and hides the inventory
            // toggle.
            Assert.Equal(Get<Transform>("Box_Dog/StrokeCam").position, Camera.main.transform.position);
            Assert.False(Run.Shows("[InventoryToggle]"));
            Stroke(1);
            Assert.True(Get<UIProgressBar>("StrokeProgress").fill > 0);
            Stroke(40);
            Player.Wait(2);
            Assert.Null(Active());
            // A finished stroke game sets the daily flag, leaves attitude at 8, adds the stroked
            // distance to the totals, and brings back the box camera and the inventory toggle.
            Assert.True(Dog().props.gotStrokedToday);
            Assert.Equal(8, Dog().props.properties.attitude);
            Assert.True(Stats().totalStrokeDistance >= 4f);
            Assert.True(Cam().IsAtTarget(Get<CameraTarget>("Box_Dog")));
            See("[InventoryToggle]");

            // with a brush, the brush's properties apply
            Load(0, 10, -1, 6);
            Tap("Box_Dog", 2);
            Tap("BrushButton");
            Stroke(40);
            Assert.True(Dog().props.gotBrushedToday);
            Assert.Equal(6, Dog().props.properties.furcare);
            Run.NoExceptions();
        }

        [Fact]
        public void InspectionTakesAWrongAnswerAndARetry()
        {
            Load(1, 0, -1);
            Tap("Box_Dog", 2);
            Tap("Box_Dog/InspectionBoard");
            // Health 0 shows as 0 % and as not yet checked.
            See("NameText: Name: Luna", "TypeText: Type: Dog", "HealthBar: 0 %", "IllnessText: Health not checked yet");
            Tap("InspectionButton");
            See("CaseText: The dog keeps scratching itself", "Choice1: A flea treatment from the vet");

            // A wrong choice shows WrongText. Retry brings the choices back without counting a
            // heal.
            Tap("button2");
            See("WrongText: ");
            Tap("RetryButton");
            See("[button1]");
            Assert.Equal(0, Stats().numHealedAnimals);
            // Only the right choice counts a healed animal. Finishing then stores
            // Properties.healthChecked as the health.
            Tap("button1");
            Assert.Equal(1, Stats().numHealedAnimals);
            Tap("FinishButton");
            Assert.Null(Active());
            Assert.Equal(Properties.healthChecked, Dog().props.properties.health);
            Assert.True(Dog().props.checkedToday);

            // checked: the illness shows, no inspection; close ends it
            Tap("Box_Dog/InspectionBoard");
            See("IllnessText: Illness: Fleas / Treatment in progress");
            Assert.False(Run.Shows("[InspectionButton]"));
            Tap("CloseButton");
            Assert.Null(Active());
            Run.NoExceptions();
        }

        [Fact]
        public void BallPlayOutsideTakesOnlyAPlayItemForTheAnimal()
        {
            // Three slot items fill the inventory, and the drops below use DogFood, CatFood and
            // Ball from it.
            Load(0, 10, -1, 7, 1, 8);
            Animal dog = Dog();
            AnimalTarget outdoor = dog.GetBox().GetTargetByType(AnimalTargetType.Outdoor);
            // The dog is placed at its box's Outdoor target before anything is dropped.
            dog.SetToTarget(outdoor);
            // the inventory hides in the overview
            Tap("InventoryToggle");
            // Dog food is refused as no play item, and cat food for the wrong animal type. Neither
            // starts a game.
            Drop(Get<Item>("DogFood/item"), -3);
            Assert.True(Run.Logged("this is not a play item"));
            Drop(Get<Item>("CatFood/item"), -3);
            Assert.True(Run.Logged("this animal type cannot be used here"));
            Assert.Null(Active());

            // put back, the dog stays a moment; the ball lands in view away from it; it only walks
            dog.SetToTarget(outdoor);
            dog.props.runSpeed = 1.5f;
            // The ball goes to the far side of x = -3 from the dog: a dog at 0 gets -7.5, and a
            // dog at -5 gets 1.5.
            float x = dog.transform.position.x > -3 ? -7.5f : 1.5f;
            Drop(Get<Item>("Ball/item"), x);
            // The game holds the ball as a child named Ball, which lands at the drop's x to one
            // decimal place.
            Transform ball = Active().transform.FindChild("Ball");
            Assert.Equal(x, ball.position.x, 1);
            Player.Wait(1);
            Assert.True(Cam().IsAtTarget(Get<CameraTarget>("CamDog")));

            // a finger pushes the ball away from the camera
            float z = ball.position.z;
            Vector2 p = Player.PointOf(ball.gameObject);
            // Dragging 120 px up the screen moves the ball more than 0.1 further away in z.
            Player.DragPoints(p, p + new Vector2(0, 120), 4);
            Assert.True(ball.position.z > z + 0.1f);

            // 14 seconds let the game run out, leaving activity at 8, marking the day's play and
            // counting one ball game. Two more seconds bring the camera back to the overview.
            Player.Wait(14);
            Assert.Null(Active());
            Assert.Equal(8, dog.props.properties.activity);
            Assert.True(dog.props.hasPlayedToday);
            Assert.Equal(1, Stats().numPlayedBallGame);
            Player.Wait(2);
            Assert.True(Cam().IsInOverview());
            Run.NoExceptions();
        }

        [Fact]
        public void AVisitorTakesTheAnimalAndLaterKeepsHimWaiting()
        {
            // Visitor 3 is waiting, with the dog at health 10.
            Load(0, 10, 3);
            Tap("NpcPortrait");
            See("NpcName: Mr. Hedgehog", "NpcAge: Age: 45", "NpcStory: I live alone", "InfoMessage: ");
            Assert.Equal("npc_hedgehog", Get<GUITexture>("NpcPicture").texture.name);
            // Later closes the visitor screen but keeps the portrait, so the visitor can be opened
            // again.
            Tap("LaterButton");
            See("[NpcPortrait]");

            Tap("NpcPortrait");
            Tap("Box_Dog", 2);
            See("AnimalName: Name: Bello", "AnimalCondition: 74 %");
            // Seeding Random right before Continue fixes the random part of the decision, so the
            // dog at 74 % is taken.
            Random.InitState(1);
            Tap("ContinueButton");
            // A match leaves 100 stars, counts the dog and the streak, and shows both portraits in
            // a popup. It also removes the dog from its box and clears the day's visitor id to -1.
            Assert.Equal(100, Save().stars);
            Assert.Equal(1, Save().npcMatchedAnimalsCount[DOG]);
            Assert.Equal(1, Stats().bestNpcMatchingStreak);
            Transform popup = Game.GetMenuController().GetPopup().transform;
            Assert.Equal("npc_hedgehog", popup.FindChild("portraitNpc").GetComponent<UITexture>().texture.name);
            Assert.Equal("portrait_dog_bello", popup.FindChild("portraitAnimal").GetComponent<UITexture>().texture.name);
            Assert.Null(Dog());
            Assert.Equal(-1, Game.GetDayCycle().npcId);
            Tap("CloseButton");
            // With no visitor left, the portrait is gone once the popup closes.
            Assert.False(Run.Shows("[NpcPortrait]"));
            Run.NoExceptions();
        }

        [Fact]
        public void TheVisitorTakesOnlyAWantedAnimalInGoodEnoughCondition()
        {
            // Grandpa wants a cat or a foal
            Load(0, 10, 12);
            Tap("NpcPortrait");
            Tap("Box_Dog", 2);
            // Continue with an unwanted type shows a notice, counts a failure for dogs and keeps
            // the visitor.
            Tap("ContinueButton");
            See("NotifyText: This visitor wants another kind of animal.");
            Assert.Equal(1, Save().npcFailedAnimalsCount[DOG]);
            Assert.Equal(12, Game.GetDayCycle().npcId);
            Tap("CloseButton");

            // the hedgehog wants dogs: the same random numbers take it healthy, not ill
            Game.GetDayCycle().npcId = 3;
            Tap("NpcPortrait");
            NpcMatchingMinigame game = Active().GetComponent<NpcMatchingMinigame>();
            // The seed is reset before each call, so health is the only difference between the two
            // decisions: 10 is taken, 0 is refused.
            Random.InitState(1);
            Assert.True(game.DoesNpcTakeAnimal(Dog()));
            Dog().props.properties.health = 0;
            Random.InitState(1);
            Assert.False(game.DoesNpcTakeAnimal(Dog()));
            // Continue now refuses with the care notice and counts a second failure.
            Tap("ContinueButton");
            See("NotifyText: This animal needs more care before it can go.");
            Assert.Equal(2, Save().npcFailedAnimalsCount[DOG]);
            Tap("CloseButton");

            // sent away, the visitor goes (the next one comes later)
            Tap("NpcPortrait");
            // Ignore ends the game and clears npcActive.
            Tap("IgnoreButton");
            Assert.Null(Active());
            Assert.False(Game.GetDayCycle().npcActive);
            Run.NoExceptions();
        }
    }
}
