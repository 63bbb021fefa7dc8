/*
 * Serializable item data: an id, an icon, a target type and an optional list of extra animal
 * types, plus a Properties block of animal stats. Properties.Apply adds another stats block onto
 * this one and bounds each stat.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemTemplate {
	public int id;
	public Texture2D icon;

	public AnimalTargetType targetType;
	public AnimalType[] alternateAnimalTypes;
	public Properties properties;
	
	public override string ToString() {
		return "ItemTemplate: id=" + id + " icon=" + icon + " targetType=" + targetType + " properties=" + properties;
	}

	public bool IsForAnimal(AnimalType _type) {
		// A null or empty alternate list matches nothing; an All entry matches every type.
		if (alternateAnimalTypes != null && alternateAnimalTypes.Length > 0) {
			for (int i = 0; i < alternateAnimalTypes.Length; i++) {
				if (alternateAnimalTypes[i] == _type || alternateAnimalTypes[i] == AnimalType.All) {
					return true;
				}
			}
		}
		return false;
	}
}

[Serializable]
public class Properties
{
	public AnimalType animalType;

	public int weight = 0;
	public int furcare = 0;
	public int activity = 0;
	public int attitude = 0;
	public int health = 0;

	/// <summary>
	/// Shared static bounds; Apply uses 0 and maxValue as the limits for every stat.
	/// </summary>
	public static int maxValue = 10;
	public static int healthChecked = 5;
	public static int healthHealed = 10;
	public static int healthIll = 0;
	public static int countHealthNTimes = 3;

	public Properties() {
	}

	/// <summary>
	/// Adds the given values onto these stats first, then passes each sum through Utils.Limit with
	/// 0 and maxValue as the bounds.
	/// </summary>
	public void Apply(Properties _properties) {
		weight  +=  _properties.weight;
		furcare +=  _properties.furcare;
		activity+=  _properties.activity;
		attitude+=  _properties.attitude;
		health  +=  _properties.health;
		
		weight =   Utils.Limit(0, weight,   maxValue);
		furcare =  Utils.Limit(0, furcare,  maxValue);
		activity = Utils.Limit(0, activity, maxValue);
		attitude = Utils.Limit(0, attitude, maxValue);
		health =   Utils.Limit(0, health,   maxValue);
	}

	public override string ToString() {
		return "[weight=" + weight + " furcare=" + furcare + " activity=" + activity + " attitude=" + attitude + " health=" + health + "]";
	}
}
