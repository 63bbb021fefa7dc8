using UnityEngine;

/**
 * @desc links the objects of a dynamic row (e.g. boxes side by side), so that a swipe can move the camera to the next or previous one
 * @category movement
 */
public class GameObjectLinkedList : MonoBehaviour {
  public GameObject next;
  public GameObject prev;
}
