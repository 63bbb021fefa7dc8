/*
 * Builds the achievements popup on Start: after the cross-promo banner it adds one
 * AchievementElement row per Achievement under the AchievementSystem and sets each one up.
 */
using UnityEngine;

public class AchievementsPopup : AdScrollableList {

    public AchievementElement elementPrefab;
    
	protected void Start () {
        AddCrossPromoBanner();

        AchievementSystem system = AchievementSystem.GetInstance();
        Achievement[] achievements = system.GetComponentsInChildren<Achievement>();
        foreach (Achievement achievement in achievements) {
            Debug.Log("achievement found: " + achievement);

            AchievementElement element = (AchievementElement)AddElement(elementPrefab);
            element.Setup(achievement);
        }
    }
	
}
