/*
 * During Awake, stores this transform as the start position of the parent AnimalBox and then
 * deactivates this object.
 */
using UnityEngine;

public class StartPos : MonoBehaviour {

	void Awake () {

        AnimalBox animalBox = (AnimalBox)transform.parent.GetComponent(typeof(AnimalBox));
        animalBox.startPos = transform;

        gameObject.SetActive(false);
	}
}
