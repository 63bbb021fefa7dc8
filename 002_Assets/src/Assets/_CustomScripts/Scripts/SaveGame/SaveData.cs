/*
 * Holds the serializable game state. Before saving, OnPreSave copies in the day cycle, every
 * animal from the factory, the inventory slots and the tutorial quest state. After loading,
 * ApplySaveData pushes those values back, recreates allowed animals, and replaces fields that are
 * null, too short or zero. Animal records are written as an XML array named animalData whose items
 * are named animal.
 */
using System.Xml.Serialization;
using System.Xml.Schema;

public enum ItemState
{
	InventoryItem,
	Dragging,
	WorldItem,
	ShelfItem,
}

[System.Serializable]
public class SaveData : ISaveGame
{

	public string name = "noname";
	public int        stars;
	public int        decoBitmask;
	public int      numKnownDecoItems;

	public int day = 1;
	public bool npcsEnabled;
	public int specialNpcId = -1;
	public int npcId = -1;
	public float time;
	public float npcTimeout;
	
	/// <summary>
	/// Indexed by AnimalType and sized by COUNT, which is 16.
	/// </summary>
	public int[] npcMatchedAnimalsCount = new int[(int)AnimalType.COUNT];
	public int[] npcFailedAnimalsCount = new int[(int)AnimalType.COUNT];

	public int maxAnimalId;
	[XmlArrayItem("animal")]
	[XmlArray("animalData")]
	public AnimalSaveData[] animalData = new AnimalSaveData[0];

	public AchievementData achievementData;

	public int[] itemSlots = new int[0];
	public int[] purchasedAnimalIds = new int[0];

	public int questId;

	public int tutorialQuestId;
	public QuestState tutorialQuestState;

	public int[] giftIds = new int[0];

	//make sure to keep all the numbers you save!
	public void OnPreSave()
	{
		DayCycle dayCycle = Game.GetDayCycle();

		npcId = dayCycle.npcId;
		npcTimeout = dayCycle.npcTimeout;

		//mirror values that needs no processing
		day = dayCycle.day;
		time = dayCycle.accumulatedMs;

		//save the animals
		AnimalFactory factory = Game.GetAnimalFactory();
		int numAnimals = factory.animals.Count;
		// The array is rebuilt on every save, so its length matches the factory's animal count at
		// that moment.
		animalData = new AnimalSaveData[numAnimals];
		for(int i=0; i<numAnimals; i++) {
			animalData[i] = new AnimalSaveData();
			animalData[i].LoadFromAnimal(factory.animals[i]);
		}
		maxAnimalId = factory.maxAnimalId;

		itemSlots = Inventory.GetItemSlots();

		// When there is no active tutorial quest, the state saved is New.
		Quest tutorialQuest = Game.GetTutorial().GetActiveQuest();
		if(tutorialQuest != null) {
			tutorialQuestState = tutorialQuest.state;
		} else {
			tutorialQuestState = QuestState.New;
		}
	}
	
	public void ApplySaveData()
	{
		DayCycle dayCycle = Game.GetDayCycle();
		dayCycle.accumulatedMs = time;
		dayCycle.day = day;
		dayCycle.npcId = npcId;
		dayCycle.npcTimeout = npcTimeout;

		//recreate animals
		UnityEngine.Debug.Log("creating animals from savedata!");
		AnimalFactory factory = Game.GetAnimalFactory();
		factory.maxAnimalId = maxAnimalId;
		// An animal whose type the factory does not allow is skipped with a warning instead of
		// being created.
		if (animalData != null){
			for(int i=0; i<animalData.Length; i++)
			{
				AnimalType type = animalData[i].properties.animalType;
				if (Game.GetAnimalFactory().IsTypeAllowed(type))
					animalData[i].CreateAnimalFromSaveData();
				else
					UnityEngine.Debug.LogWarning("cannot add animal that was not purchased: "+type);
			}
		}

		// An array shorter than COUNT is replaced by a COUNT-length copy that keeps existing
		// entries and zero-fills the rest: 10 saved entries keep indices 0–9, and 10–15 become 0.
		// Longer arrays are left as they are.
		if (npcMatchedAnimalsCount == null || npcMatchedAnimalsCount.Length == 0 || npcMatchedAnimalsCount.Length < (int)AnimalType.COUNT)
		{
			UnityEngine.Debug.Log("savegame migration: npcMatchedAnimalsCount");
			int[] a = new int[(int)AnimalType.COUNT];
			for (int i=0 ; npcMatchedAnimalsCount != null && i<npcMatchedAnimalsCount.Length ; i++)
				a[i] = npcMatchedAnimalsCount[i];

			npcMatchedAnimalsCount = a;
		}

		if (npcFailedAnimalsCount == null || npcFailedAnimalsCount.Length == 0 || npcFailedAnimalsCount.Length < (int)AnimalType.COUNT)
		{
			UnityEngine.Debug.Log("savegame migration: npcFailedAnimalsCount");
			int[] a = new int[(int)AnimalType.COUNT];
			for (int i=0 ; npcFailedAnimalsCount != null && i<npcFailedAnimalsCount.Length ; i++)
				a[i] = npcFailedAnimalsCount[i];

			npcFailedAnimalsCount = a;
		}

		if (achievementData == null)
		{
			UnityEngine.Debug.Log("savegame migration: achievementData");
			achievementData = new AchievementData();
		}

		if (achievementData.completedAchievements == null)
		{
			UnityEngine.Debug.Log("savegame migration: completedAchievements");
			achievementData.completedAchievements = new int[0];
		}
		if (purchasedAnimalIds == null)
		{
			UnityEngine.Debug.Log("savegame migration: purchasedAnimalIds");
			purchasedAnimalIds = new int[0];
		}

		// Zero is treated as unset and replaced with the decoration manager's default count.
		if (numKnownDecoItems == 0)
			numKnownDecoItems = DecorationManager.GetDefaultCountForSavegame();

		// A positive questId moves the tutorial to its last quest with state New; questId is reset
		// to 0 so this branch is not taken again after the next save.
		if (questId > 0)
		{
			UnityEngine.Debug.LogWarning("skipping tutorial because the user has already played parts of the old quest system");
			tutorialQuestId = PetworldTutorial.lastQuest;
			tutorialQuestState = QuestState.New;
			questId = 0;
		}

		if (giftIds == null)
		{
			UnityEngine.Debug.LogWarning("savegame migration: giftIds");
			giftIds = new int[0];
		}
	}
}
