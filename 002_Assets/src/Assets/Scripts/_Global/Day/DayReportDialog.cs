/*
 * Shows the day report dialog. It reads the report stored by the day cycle, turns it into three
 * ratings from 0 to 1 for matching, care and inventory, and fills the three bars. It then builds a
 * localized message from a random greeting, a new-animals line and a grade text. Building the
 * new-animals line clears each animal's new-guest flag, so each animal is announced only once.
 */
using System.Collections.Generic;
using UnityEngine;

public class DayReportDialog : MonoBehaviour {

	private DayReport report;

	public UITextField message;
	
	private float ratingMatching;
	private float ratingCare;
	private float ratingInventory;

	public UIProgressBar barMatching;
	public UIProgressBar barCare;
	public UIProgressBar barInventory;

	public void Start() {

		report = Game.GetDayCycle().report;

		CalculateRatings();

		barMatching.fill = ratingMatching;
		barCare.fill = ratingCare;
		barInventory.fill = ratingInventory;

		string text = LocaManager.GetString("BRIEFING_GREETING_"+Rnd(3));
		text += "\n"+GetNewAnimalsString();
		text += "\n"+GetOverallRatingString();

		message.SetText(text);
	}

	private void CalculateRatings () {

		// Clamping the divisor to at least 1 gives a rating of 0 when no matches were attempted;
		// for example, 3 matched and 1 failed give 0.75.
		int total = Mathf.Max((report.npcFailedAnimals + report.npcMatchedAnimals), 1);
		ratingMatching = (float)report.npcMatchedAnimals / (float)total;
		ratingCare = report.totalAnimalResult;
		ratingInventory = ((float)report.freeInventorySlots / (float)report.totalInventorySlots);

		// when dirt bucket is not removed, we consider this as missing item slots
		// note that you will be disqualified if the inventory is full, even if the
		// dirt bucket is removed, thus 0.5 (or >= (1f/5f))
		if (!report.dirtBucketRemoved) {
			ratingInventory -= 0.5f;
			ratingInventory = Mathf.Max(ratingInventory, 0f);
		}

	}

	private string GetOverallRatingString () {

		float overallRating = (ratingCare + ratingInventory + ratingMatching) / 3.0f; // 0..1
		// Maps the average onto grades 1 to 5, where 1 is best. For example, 0.9 gives 1.4, which
		// floors to grade 1; 0.5 gives 3; 1.0 gives 1; and 0 gives 5.
		float gradeValue = ((1f - overallRating) * 4f + 1);	// 1..5
		int grade = Mathf.FloorToInt(gradeValue);
		grade = Utils.Limit(1, grade, 5);

		Debug.LogWarning("DAY RESULT: " + overallRating + "(0..1) result:" + grade + "(5..1)");

		return LocaManager.GetString("BRIEFING_END_"+grade);
	}

	private string GetNewAnimalsString () {
		
		string text = string.Empty;
		
		List<Animal> animals = Game.GetAnimalFactory().animals;
		List<string> newAnimalsNames = new List<string>();
		
		for (int i = 0; i < animals.Count; i++) {
			
			AnimalProperties props = animals[i].props;
			if (props.isNewGuest) {

				props.isNewGuest = false;
				newAnimalsNames.Add(props.nameLocaId);
			}
		}

		string locaKey = null;
		if (newAnimalsNames.Count == 1) {
			locaKey = "BRIEFING_NEW_ANIMALS_SINGULAR_";

		} else if (newAnimalsNames.Count > 1) {
			locaKey = "BRIEFING_NEW_ANIMALS_PLURAL_";
		}
		
		if (locaKey != null) {
			
			string newAnimalsText = LocaManager.GetString(locaKey + Rnd(3));
			newAnimalsText = newAnimalsText.Replace("%s", GetCommaSeperatedString(newAnimalsNames));
			
			text += "\n"+newAnimalsText;
			
		} else {
			
			text += LocaManager.GetString("BRIEFING_NO_NEW_ANIMALS");
		}

		return text;
	}
	
	private string GetCommaSeperatedString (List<string> list) {
		
		if (list == null || list.Count == 0) {
			return string.Empty;
		}

		string text = LocaManager.GetString(list[0]);
		
		for (int i = 1; i < list.Count; i++) {
			text += ", " + LocaManager.GetString(list[i]);
		}

		return text;
	}
	
	private int Rnd (int maxValue) {
		// The integer upper bound is exclusive, so Rnd(3) returns 1, 2 or 3 to pick one of three
		// text variants.
		return Random.Range(1, maxValue + 1);
	}
}
