/*
 * Fills a panel from an Animal. Progress bars show each stat over Properties.maxValue, alongside
 * the portrait, localized type, name and age lines, and an illness line chosen from the health
 * value. The panel is shifted far to the side during setup and moved back by a coroutine at end of
 * frame.
 */
using UnityEngine;
using System.Collections;

public class AnimalPropertiesPanel : MonoBehaviour {

	private Animal animal;

	// ui
	public UIButton inspectionButton;
	
	public GUITexture portrait;
	
	public UITextField animalTypeText;
	public UITextField nameText;
	public UITextField ageText;
	public UITextField illnessText;
	
	public UIProgressBar progressBarWeight;
	public UIProgressBar progressBarFurcare;
	public UIProgressBar progressBarActivity;
	public UIProgressBar progressBarAttitude;
	public UIProgressBar progressBarHealth;

	private bool inited = false;
	
	public void Setup(Animal _animal) {
		animal = _animal;

		Properties properties = animal.props.properties;
		// maxValue is a float, so the integer stats divide into fractions: health 5 with a maximum
		// of 10 fills half the bar.
		float maxValue = Properties.maxValue;
		progressBarWeight.fill =   properties.weight   / maxValue;
		progressBarFurcare.fill =  properties.furcare  / maxValue;
		progressBarActivity.fill = properties.activity / maxValue;
		progressBarAttitude.fill = properties.attitude / maxValue;
		progressBarHealth.fill =   properties.health   / maxValue;

		if (animal.portrait != null) {
			portrait.texture = animal.portrait;
		}

		string nameValue = LocaManager.GetString(animal.props.nameLocaId);
		string ageValue = animal.props.age.ToString();
		AnimalType animalTypeVal = animal.props.properties.animalType;
		// The type enum's name is upper-cased to form its localization key.
		string animalTypeValue = LocaManager.GetString(animalTypeVal.ToString().ToUpper());
		

		// localize texts
		string animalTypeLoca = LocaManager.GetString("PROPS_TYPE");
		string nameLoca = LocaManager.GetString("PROPS_NAME");
		string ageLoca = LocaManager.GetString("PROPS_AGE");

		animalTypeText.SetText(animalTypeLoca + ": " + animalTypeValue);
		nameText.SetText(nameLoca + ": " + nameValue);
		ageText.SetText(ageLoca + ": " + ageValue);

		// disable processbar for fur (use an empty textfield maybe, if no furcare needed)
		if (animal.props.isSmallAnimal) {
			Utils.SetActiveRecursively(progressBarFurcare.gameObject, false);
		}

		string illnessLoca = LocaManager.GetString("PROPS_ILLNESS");
		string illnessValue = LocaManager.GetString("ILLNESS_" + animal.props.illness.ToString());
		int animalHealthValue = animal.props.properties.health;
		// Health 0 or 1 counts as not checked, exactly maxValue counts as healed, and any other
		// value shows the illness name followed by the progress text.
		if (animalHealthValue <= 1) {
			illnessText.SetLocalizedText("PROPS_ILLNESS_NOT_CHECKED");
		} else if (animalHealthValue == Properties.maxValue) {
			illnessText.SetText(illnessLoca + ": " + LocaManager.GetString("ILLNESS_Healed"));
		} else {
			string checkedInfo = LocaManager.GetString("PROPS_ILLNESS_PROGRESS");
			illnessText.SetText(illnessLoca + ": " + illnessValue + "\n" + checkedInfo);
		}

		// this is a mess, but it works for now. somehow applying the texture shows up nothing at the first frame. 
		UIElement uiel = GetComponent<UIElement>();
		// This shift is undone by SetVisibleDelayed. Each Setup call adds one shift, and its own
		// coroutine removes it.
		uiel.position.x += 10000;
		StartCoroutine(SetVisibleDelayed());
	}

	public IEnumerator SetVisibleDelayed() {
		// Resumes after the current frame has rendered, so the panel is back in place from the
		// next frame on.
		yield return new WaitForEndOfFrame();
		UIElement uiel = GetComponent<UIElement>();
		uiel.position.x -= 10000;
	}
}
