/*
 * Connects this object's UITextField to the AnimalBox on its parent during Awake, and passes the
 * same field to that box's Highlight.
 */
using UnityEngine;

[RequireComponent(typeof(UITextField))]
public class NameText : MonoBehaviour {

	void Awake () {

        AnimalBox animalBox = transform.parent.GetComponent<AnimalBox>();
        animalBox.nameText = gameObject.GetComponent<UITextField>();

        Highlight h = animalBox.gameObject.GetComponent<Highlight>();
        h.uitext = animalBox.nameText;
	}
}
