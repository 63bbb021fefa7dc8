using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the clock, the day end and the daily NPC timer. Time is kept as accumulatedMs elapsed
/// since dayStartTime.
/// </summary>
public class DayCycle : MonoBehaviour {

	public static bool isEnabled = true;

	public float dayLengthSeconds = 360;
	public float dayStartTime 	= 8.0f;
	public float dayEndTime 	= 16.0f;

	public float skipDayDelay = 0.01f;

	public float npcStartTime 	= 9.5f; // when npc will spawn (keep in mind you sometime need some time to find match)
	public int npcId = -1;
	public float npcSpawnDelay = 0.5f;

	public UIClock clock;

	public int day;
	public float accumulatedMs;

	public bool clickedEndDay;
	public bool dayEnded;

	public float timeScale = 1.0f;

	/// <summary>
	/// Starts paused. Nothing advances until StartCounting or SetPause(false) is called.
	/// </summary>
	private bool pause = true;

	// bonus day length calcluation
	private float bonusDayLength;
	public BonusTime[] bonusTimes;

	// day ended, i.e. do the accounting
	public Properties dayEndProperties;
	public EndDay endDayTrigger;

	// locked / not arrived npcs just wait a few seconds until they "magically appear"
	// when timeout is reached, the logo starts blinking and everything is fine...
	public float npcTimeout;
	public float lastNpcTime;
	public bool npcActive;

	// watches the progress during the day
	public DayReport report;

	// day and time control
	public void StartCounting () {
		
		pause = false;
		
		UpdateBonusDayLength();
		clock.SetDay(day);
	}

	public void SetPause (bool _pause) {

		pause = _pause;

		// Pausing also freezes Unity time. UpdateTime writes timeScale back on the next unpaused
		// frame.
		Time.timeScale = _pause ? 0.0f : 1.0f;
		Debug.Log("pause: "+pause);

        if (CameraMove.GetInstance() != null) {
		    CameraMove.GetInstance().ResetDelta();
        }
	}

	public void Update () {
		
		if (pause) {
			return;	
		}

		UpdateTime();
		clock.UpdateTime();

		// When disabled, the clock still runs, but NPCs and the day end are skipped.
		if (!isEnabled) {
			return;
		}

		if (dayEnded == false) {

			UpdateNpc();

			if (npcId != -1) {
				
				// disable alarm clock while minigame is running
				bool wantVisible = MinigameManager.GetActiveGame() == null && npcActive;
				NpcManager.SetNpcButtonVisible(wantVisible);
			}

		} else {

			// Runs on every frame while dayEnded is set, until EndDay clears it.
			MinigameManager.StopGame();
			Game.GetMenuController().ShowPopup(PopupType.DayEnd, PopupBehavior.SkipIfAlreadyPresent);
			return;
		}
	}
	
	private void UpdateTime () {
		
		Time.timeScale = timeScale;
		
		float bonus = dayLengthSeconds + bonusDayLength;
		// Game seconds per real second. Defaults: 86400 / 360 / (24 / 8) = 80, so 8 game hours
		// take 360 s. With a 120 s bonus: 86400 / 480 / 3 = 60, so the day lasts 480 s.
		float changePerSec_sec = 86400f / bonus / (24f / (dayEndTime - dayStartTime)); // if bonus is higher, then the time is slower
		float changePerSec_ms = changePerSec_sec * Time.deltaTime * 1000f;
		
		accumulatedMs += changePerSec_ms;
	}

	public float GetTimeHours () {
		// Hours since dayStartTime, not the clock hour. With the defaults, 16:00 is 8.
		return accumulatedMs / 1000f / 3600f;
	}

	public bool IsOvertime () {
		// Reached once the full day span has elapsed, e.g. 8 h = 28,800,000 ms.
		return accumulatedMs >= (dayEndTime - dayStartTime) * 3600f * 1000f;
	}

	public void EndDay () {

		MinigameManager.StopGame();

		Time.timeScale = 1f;
		
		CameraControl.GetInstance().ResetMoveTarget();
        
		// Built before CleanupLevel resets the day values and before new animals arrive, so it
		// reflects the finished day.
		report = new DayReport(this);
		Game.GetMenuController().ShowPopup(PopupType.DayReport, PopupBehavior.CloseIfAlreadyPresent);

		CleanupLevel();

		// Runs after cleanup, so new animals are not hit by dayEndProperties or ResetDayValues.
		GetComponent<CreateRandomAnimals>().Execute();
		
		accumulatedMs = 0;
		day++;

		UpdateBonusDayLength();
		clock.SetDay(day);
		
		// Reapplies timeScale and starts the new day with one frame's worth of time.
		UpdateTime();
		clock.UpdateTime();	// in order to prevent flickering when there are no updates within the next 0.05 seconds

		dayEnded = false;
		lastNpcTime = 0;

		SaveData data = Game.GetSaveData();
		if (data != null && data.npcsEnabled) {
			// The next NPC is scheduled at once but stays hidden until its timeout runs out.
			CreateNpc();
			npcActive = false;
		}

		AdmobWrapper.ShowIntertitial();
	}

	private void CleanupLevel () {

		// animals
		List<Animal> animals = Game.GetAnimalFactory().animals;
		AnimalBox[] boxes = Game.GetAnimalFactory().boxes;

		for (int i = 0; i < animals.Count; i++) {

			AnimalProperties props = animals[i].props;

			props.properties.Apply(dayEndProperties);
			props.ResetDayValues();
		}

		// items
		Inventory.GetInstance().EnableItems(null);
		
		Inventory.GetInstance().EnableItems(Game.GetTutorial().GetItemPrefab());

		for (int i = 0; i < boxes.Length; i++) {
			boxes[i].Reset();
		}
	}

	[Serializable]
	public class BonusTime {

		public AnimalType animalType;
		public float additionalDayLengthSeconds = 120.0f;
	}

	/// <summary>
	/// Adds the bonus of every listed type the player owns at least one of. Recomputed only at
	/// StartCounting and at the day end.
	/// </summary>
	private void UpdateBonusDayLength () {

		bonusDayLength = 0f;
		
		for (int i = 0; i < bonusTimes.Length; i++) {

			AnimalType type = bonusTimes[i].animalType;

			if (HasBonusTime(type)) {
				
				bonusDayLength += bonusTimes[i].additionalDayLengthSeconds;
			}
		}
	}

	private bool HasBonusTime(AnimalType _type) {

		List<Animal> animals = Game.GetAnimalFactory().animals;
		for (int i = 0; i < animals.Count; i++) {
			
			if (_type == animals[i].props.properties.animalType) {

				print("player has bonus time: " + _type);
				return true;
			}
		}

		return false;
	}

	// npcs
	private void CreateNpc () {

		SaveData data = Game.GetSaveData();
		if (!data.npcsEnabled) {
			Debug.LogWarning("npcs are not allowed by quest yet, skipping CreateNpc");
			return;
		}

		if (data != null && 
			data.specialNpcId != -1) {

			npcId = data.specialNpcId;
			data.specialNpcId = -1;
		} else {

			npcId = NpcManager.CreateRandomNpc();
		}

		npcTimeout = npcSpawnDelay;

		// ensure the new NPC waits until the normal NPC start time
		float hours = GetTimeHours();
		// npcTimeout is in game hours. Example: at hour 0 with a 0.5 delay, 0.5 < 9.5 - 8 = 1.5,
		// so the timeout becomes 1.5 and the NPC appears at 9:30.
		if (hours + npcTimeout < npcStartTime - dayStartTime) {
			npcTimeout = npcStartTime - dayStartTime - hours;
		}

		lastNpcTime = GetTimeHours();
	}

	public void RemoveNpc () {
		
		npcId = -1;
		npcActive = false;
		NpcManager.SetNpcButtonVisible(false);
	}

	private void UpdateNpc () {

		// No new NPC near the end of the day: with a 0.5 h delay on an 8 to 16 day, none is
		// created after 15:30.
		if (IsOvertime() || npcId == -1 && GetTimeHours() + npcSpawnDelay >= dayEndTime - dayStartTime) {
            return;
        }

		if (npcActive || !Game.GetSaveData().npcsEnabled) {
			return;
		}

		if (npcId == -1 && Game.GetSaveData().npcsEnabled) {
			CreateNpc();
			return; // npc will not die in the same frame
		}

		float elapsedTime = GetTimeHours();
		// Counts down in game hours, so it follows timeScale and stops while paused.
		npcTimeout -= elapsedTime - lastNpcTime;
		lastNpcTime = elapsedTime;

		bool spawnNow = npcTimeout <= 0f;

		// npcActive stays set until RemoveNpc, so the sound plays once per NPC.
		if (spawnNow && !npcActive) {

			npcTimeout = 0f;
			npcActive = true;

			SoundPlayer.Instance.Play(ESound.NpcCame);
		}
	}
}
