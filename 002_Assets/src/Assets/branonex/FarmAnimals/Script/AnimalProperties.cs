/*
 * Per-animal runtime state: identity, static traits, daily flags and the Properties values. It
 * also combines those values into one normalized condition score.
 */
using UnityEngine;

[System.Serializable]
public class AnimalProperties {

    public int id;
    public int prefabId; // original prefab id ... relevant fürs laden.

    public bool isSmallAnimal;
    public bool isNewGuest;

    public bool gender;

    public int age;
    public string nameLocaId;
    public AnimalIllness illness;


    public float walkSpeed = 0f;
    public float runSpeed = 0f;



    public Properties properties;

    public bool checkedToday;
    public bool gotSpecialFoodToday;
    public bool hasPlayedToday;

    

    public bool gotBrushedToday;
    public bool gotStrokedToday;
 

    /// <summary>
    /// Clears the daily care flags. A health value at or above healthChecked is set to
    /// healthHealed.
    /// </summary>
    public void ResetDayValues() {
        checkedToday = false;
        gotSpecialFoodToday = false;
        hasPlayedToday = false;
        if(properties.health >= Properties.healthChecked) {
            properties.health = Properties.healthHealed;
        }
    }

    /// <summary>
    /// Weight scores maxValue at exactly half of maxValue and falls linearly to 0 at either end.
    /// Health counts countHealthNTimes times, and furcare is left out for small animals. The sum is
    /// divided by the number of counted terms and then by maxValue. For a large animal with
    /// countHealthNTimes 2, the divisor is 6·maxValue.
    /// </summary>
    public float GetOverallAnimalCondition() {
        float avg = 0;

        float maxValue = Properties.maxValue;

        avg += maxValue - 2 * Mathf.Abs(properties.weight - maxValue / 2);
        if(!isSmallAnimal)
            avg += properties.furcare;
        avg += properties.activity;
        avg += properties.attitude;
        avg += (float) properties.health * Properties.countHealthNTimes;

        float numProps = isSmallAnimal ? 3 : 4;
        numProps += Properties.countHealthNTimes;
        avg /= numProps;
        avg /= maxValue;

        return avg;
    }

}
