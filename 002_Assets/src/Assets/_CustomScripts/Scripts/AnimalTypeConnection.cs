/*
 * Tags a GameObject with an AnimalType value set in the Unity inspector.
 */
using UnityEngine;

public class AnimalTypeConnection : MonoBehaviour {
	
	public AnimalType animalType;

}
