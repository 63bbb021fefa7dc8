/*
 * Plays the care loop for one dog, Bello, by dragging food, water, sponge and treats onto the dog
 * box, the animal, the shelf and the bin. After each action it checks the animal's properties, the
 * target fill counts, the item states, the sounds and the log lines. WithBello builds the save
 * that each test loads, and DayTests reuses it, with the inventory item ids chosen per test. The
 * static helpers look objects up by scene name, so they only work after Run.Load has built the
 * scene. The last two tests call AnimalBox.GetNewTarget and Properties directly to pin down the
 * door rules and the condition formula.
 */
using System.IO;
using System.Reflection;
using System.Xml.Serialization;
using UnityEngine;
using Xunit;

namespace Petworld.Tests
{
    public class CareTests
    {
        // Bello (weight 4, furcare 3, activity 5, attitude 6, healthy) in the dog box, these item ids in the inventory slots
        internal static SaveData WithBello(params int[] _slots)
        {
            // The starting weight of 4 and fur care of 3 are the bases for the +2 steps checked
            // later: food takes weight to 6 and the sponge takes fur care to 5.
            Properties p = new Properties { animalType = AnimalType.Dog, weight = 4, furcare = 3, activity = 5, attitude = 6, health = 10 };
            // Ten zeroed fill counters; after one food, one water and one sponge, the saved array
            // is expected to read 1 in entries 1 to 3.
            AnimalSaveData bello = new AnimalSaveData { prefabId = 0, id = 0, properties = p, fill = new int[10] };
            return new SaveData { tutorialQuestId = 22, maxAnimalId = 1, animalData = new[] { bello }, itemSlots = _slots };
        }

        /// <summary>
        /// The scene object's name is built from id, type and name, so this lookup only holds while
        /// Bello keeps id 0.
        /// </summary>
        static Animal Bello() { return Player.Find("0_Dog_Bello").GetComponent<Animal>(); }
        /// <summary>
        /// Each item appears as an object named after it, with an "item" child that carries the
        /// Item component.
        /// </summary>
        static ItemState State(string _item) { return Player.Find(_item + "/item").GetComponent<Item>().GetItemState(); }
        static int Fill(AnimalTargetType _type) { return Bello().GetBox().GetTargetByType(_type).fill; }
        /// <summary>
        /// The follower's target is cast to AnimalTarget, so this helper only works while Bello is
        /// moving between box targets.
        /// </summary>
        static AnimalTargetType Heading() { return ((AnimalTarget)Bello().GetFollower().target).type; }

        /// <summary>
        /// Tapping the box sends the camera there, and the two seconds let it arrive before any
        /// drag aims at the box.
        /// </summary>
        static void AtTheDogBox() { Player.Tap("Box_Dog"); Player.Wait(2); }

        [Fact]
        public void FeedingWateringAndCleaningAtTheBoxInView()
        {
            string data = Run.Load(WithBello(1, 2, 3));
            AtTheDogBox();
            // the animations play their sounds through AudioControl: the wag's bark
            AudioSource voice = Bello().GetComponentInChildren<AudioSource>();
            // Polls in one-second waits and stops as soon as a clip is set; if none arrives within
            // 30 waits, the assert below fails.
            for (int i = 0; i < 30 && voice.clip == null; i++)
            {
                Player.Wait(1);
            }
            Assert.Equal("bark", voice.clip?.name);
            Properties props = Bello().props.properties;

            Player.Drag("DogFood/item", "Box_Dog");
            // Food raises weight by 2, from 4 to 6, and fills the food target once.
            Assert.Equal(6, props.weight);
            Assert.Equal(1, Fill(AnimalTargetType.Food));
            Assert.Equal("snd_AnimalEatingYum", Run.LastSound(true));
            // The food is not used up: it returns to the inventory, ready for another drag.
            Assert.Equal(ItemState.InventoryItem, State("DogFood"));

            Player.Drag("Water/item", "Box_Dog");
            Assert.Equal(1, Fill(AnimalTargetType.Drink));
            Player.Drag("Sponge/item", "Box_Dog");
            // The sponge adds 2 fur care, taking it from 3 to 5.
            Assert.Equal(5, props.furcare);
            Assert.Equal(1, Fill(AnimalTargetType.Clean));
            // cleaning leaves the dirt bucket in the inventory
            Assert.Equal(ItemState.InventoryItem, State("DirtBucket"));
            // Care drops leave the camera on the box.
            Assert.Equal("Box_Dog", CameraControl.GetInstance().currentTarget.name);

            // leaving the box saves the animal with its fills
            Player.Swipe("up");
            using (FileStream f = File.OpenRead(Path.Combine(data, "Savegames", "savegame1.xml")))
            {
                SaveData saved = (SaveData)new XmlSerializer(typeof(SaveData)).Deserialize(f);
                // The three targets filled once each show up as three 1s, and every other entry
                // stays 0.
                Assert.Equal(new[] { 0, 1, 1, 1, 0, 0, 0, 0, 0, 0 }, saved.animalData[0].fill);
                Assert.Equal(6, saved.animalData[0].properties.weight);
                // Item 4 is the dirt bucket left behind by cleaning, and it is now saved in the
                // slots.
                Assert.Contains(4, saved.itemSlots);
            }

            // a set whose animations all keep the weight 0 still plays one of them
            AnimationQueue queue = Bello().GetComponent<AnimationQueue>();
            foreach (AnimationInstance ani in queue.anims[0].anims)
            {
                ani.weight = 0;
            }
            // SkipAnimation forces the next pick immediately, and the two steps that follow must
            // log no exception.
            queue.SkipAnimation();
            Player.Step(2);
            Run.NoExceptions();
        }

        [Fact]
        public void TargetsTakeUpToTheirMaximumAndOnlyItemsForTheAnimal()
        {
            Run.Load(WithBello(1, 2, 8));
            AtTheDogBox();
            Properties props = Bello().props.properties;
            // The food target's maximum is 3, so weight climbs 4, 6, 8, 10.
            for (int i = 0; i < 3; i++)
            {
                Player.Drag("DogFood/item", "Box_Dog");
            }
            Assert.Equal(3, Fill(AnimalTargetType.Food));
            Assert.Equal(10, props.weight);
            // Weight is reset to 5 so that a refused fourth drop can be told apart: it must leave
            // weight at 5 and the fill at 3.
            props.weight = 5;
            Player.Drag("DogFood/item", "Box_Dog");
            Assert.Equal(3, Fill(AnimalTargetType.Food));
            Assert.Equal(5, props.weight);
            Assert.Equal("snd_Fail", Run.LastSound());

            Player.Drag("Water/item", "Box_Dog");
            // The drink target's maximum is 1, so the second water is refused and logged with that
            // maximum.
            Player.Drag("Water/item", "Box_Dog");
            Assert.Equal(1, Fill(AnimalTargetType.Drink));
            Assert.True(Run.Logged("cannot drop item - maximum reached (1)"));

            // cat food on the dog: nothing eaten, the item goes back into the inventory
            Player.Drag("CatFood/item", "Box_Dog");
            Assert.Equal(5, props.weight);
            Assert.Equal("snd_Fail", Run.LastSound());
            Assert.Equal(ItemState.InventoryItem, State("CatFood"));
            Run.NoExceptions();
        }

        [Fact]
        public void CleaningNeedsRoomForTheDirtBucket()
        {
            // six items, none of them the bucket: the inventory is full
            Run.Load(WithBello(1, 2, 3, 5, 6, 8));
            AtTheDogBox();
            Player.Drag("Sponge/item", "Box_Dog");
            // Without room for the bucket the sponge does nothing: the clean fill stays 0 and fur
            // care stays 3.
            Assert.True(Run.Shows("NotifyText: Your inventory is full. Make room for the dirt."));
            Assert.Equal(0, Fill(AnimalTargetType.Clean));
            Assert.Equal(3, Bello().props.properties.furcare);

            // full, but the bucket is one of the six: cleaning goes on
            Run.Load(WithBello(1, 2, 3, 4, 5, 6));
            AtTheDogBox();
            Player.Drag("Sponge/item", "Box_Dog");
            // The bucket is already held, so cleaning goes ahead and no second bucket is needed.
            Assert.True(Run.Logged("dirt bucket already in inventory"));
            Assert.Equal(1, Fill(AnimalTargetType.Clean));
            Assert.Equal(5, Bello().props.properties.furcare);
            Run.NoExceptions();
        }

        [Fact]
        public void TouchAndSpecialFoodOnlyAtThePose()
        {
            Run.Load(WithBello(5));
            AtTheDogBox();
            Animal bello = Bello();
            // A tap right after arrival counts as a touch and turns Bello toward the Touched
            // target.
            Player.Tap("0_Dog_Bello");
            Assert.True(Run.Logged("animal touched"));
            Assert.Equal(AnimalTargetType.Touched, Heading());

            // away from the pose: neither a touch nor a treat
            Player.Wait(0.5f);
            // Half a second later Bello has left the pose, so both the tap and the treat are
            // refused with log lines.
            Player.Tap("0_Dog_Bello");
            Assert.True(Run.Logged("touching the animal is only allowed on pose target"));
            Player.Drag("DogTreat/item", "0_Dog_Bello");
            Assert.True(Run.Logged("leckerli can only be used when the animal is on the pose target"));
            // Attitude stays at 6 because the refused treat is not eaten.
            Assert.Equal(6, bello.props.properties.attitude);

            // back at the pose in front of the camera, the treat sends it to the special food place
            Player.Wait(4);
            // Four seconds are enough for Bello to walk back to the pose.
            Assert.Equal(AnimalTargetType.Pose, Heading());
            Player.Drag("DogTreat/item", "0_Dog_Bello");
            Assert.Equal(AnimalTargetType.SpecialFood, Heading());
            Assert.True(bello.props.gotSpecialFoodToday);
            // The treat adds 2 attitude, from 6 to 8, and marks the special food as used for the
            // day.
            Assert.Equal(8, bello.props.properties.attitude);
            Run.NoExceptions();
        }

        [Fact]
        public void TheBinTakesOnlyTheBucketAndWaterFetchedFromTheShelfCounts()
        {
            Run.Load(WithBello(2, 4));
            Player.Tap("ShelfContainer");
            Player.Wait(2);
            SaveData save = Game.GetSaveData();

            // Water is refused by the bin and returned to the inventory with the out sound.
            Player.Drag("Water/item", "Recycler");
            Assert.Equal(ItemState.InventoryItem, State("Water"));
            Assert.Equal("snd_Item_Inventory_Out", Run.LastSound());
            Player.Drag("DirtBucket/item", "Recycler");
            // Only the bucket is accepted: it moves onto the shelf and counts once toward
            // numPutWasteToBin.
            Assert.Equal(ItemState.ShelfItem, State("DirtBucket"));
            Assert.Equal(1, save.achievementData.numPutWasteToBin);

            // Putting water onto the shelf top does not count; taking it back by its model into
            // the inventory adds one to numFetchedWater.
            Player.Drag("Water/item", "ShelfTop");
            Assert.Equal(ItemState.ShelfItem, State("Water"));
            Assert.Equal(0, save.achievementData.numFetchedWater);
            Player.Drag("Water/model", "Inventory");
            Assert.Equal(ItemState.InventoryItem, State("Water"));
            Assert.Equal(1, save.achievementData.numFetchedWater);
            Run.NoExceptions();
        }

        [Fact]
        public void NewTargetsKeepToTheDoor()
        {
            Run.Load(WithBello());
            Animal bello = Bello();
            AnimalBox box = bello.GetBox();
            Door door = Player.Find("Box_Dog/Door").GetComponent<Door>();
            System.Func<AnimalTargetType, AnimalTarget> t = box.GetTargetByType;
            AnimalTarget outdoor = t(AnimalTargetType.Outdoor), doorWay = t(AnimalTargetType.Door), pose = t(AnimalTargetType.Pose);

            // door shut: who is outside stays there, who is inside never heads for the door or outside
            Assert.Equal(outdoor, box.GetNewTarget(outdoor));
            // Forty random picks starting from the food target, each checked, with the target type
            // as the failure message.
            for (int i = 0; i < 40; i++)
            {
                AnimalTarget next = box.GetNewTarget(t(AnimalTargetType.Food));
                Assert.True(next.IsInside() && next.type != AnimalTargetType.SpecialFood && next.type != AnimalTargetType.StrokeBrush, next.type.ToString());
            }

            // door open: out through the door, and a door on the way is kept until reached
            door.SetOpen(true);
            Assert.Equal(doorWay, box.GetNewTarget(pose));
            // Setting the follower's target and teleporting it there stands for arriving at the
            // door: before the teleport the door is still the answer, and after it the answer is
            // outdoor.
            bello.GetFollower().target = doorWay;
            Assert.Equal(doorWay, box.GetNewTarget(doorWay));
            bello.GetFollower().TeleportNow();
            Assert.Equal(outdoor, box.GetNewTarget(doorWay));

            // the camera at the box calls it in to the pose, through the open door
            AtTheDogBox();
            Assert.Equal(doorWay, box.GetNewTarget(outdoor));
            // An animal already inside goes straight to the pose.
            Assert.Equal(pose, box.GetNewTarget(t(AnimalTargetType.Food)));
            door.SetOpen(false);
            // Once the door is shut, an animal outside stays there even with the camera at the
            // box.
            Assert.Equal(outdoor, box.GetNewTarget(outdoor));
            Run.NoExceptions();
        }

        [Fact]
        public void ConditionAveragesThePropertiesAndApplyKeepsThemInRange()
        {
            Properties p = new Properties { weight = 9, furcare = 1, activity = 0, attitude = 10, health = 10 };
            // Apply adds each field and clamps the result to 0..10: 9+3 becomes 10, 1-5 becomes 0,
            // 0+4 is 4, 10+1 becomes 10 and 10-12 becomes 0.
            p.Apply(new Properties { weight = 3, furcare = -5, activity = 4, attitude = 1, health = -12 });
            Assert.Equal("[weight=10 furcare=0 activity=4 attitude=10 health=0]", p.ToString());

            // weight is best at half the maximum, health counts three times, small animals have no fur care
            AnimalProperties a = new AnimalProperties { properties = new Properties { weight = 5, furcare = 10, activity = 10, attitude = 10, health = 10 } };
            // From the expected values, the full score is 70: weight, fur care, activity and
            // attitude give 10 each and health gives 30. Weight 0 costs 10 (60/70) and health 0
            // costs 30 (40/70). A small animal drops fur care's 10, leaving 60, so health 0 there
            // gives 30/60.
            Assert.Equal(1f, a.GetOverallAnimalCondition(), 3);
            a.properties.weight = 0;
            Assert.Equal(60f / 70f, a.GetOverallAnimalCondition(), 3);
            a.properties.weight = 5;
            a.properties.health = 0;
            Assert.Equal(40f / 70f, a.GetOverallAnimalCondition(), 3);
            a.isSmallAnimal = true;
            a.properties.furcare = 0;
            Assert.Equal(30f / 60f, a.GetOverallAnimalCondition(), 3);
        }
    }
}
