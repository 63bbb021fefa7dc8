using UnityEngine;

// the frame counter: the game only finds it and switches it off
public class HUDFPS : MonoBehaviour {
}
