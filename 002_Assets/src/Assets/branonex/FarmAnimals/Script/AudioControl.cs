/*
 * Plays animation-triggered sounds from an instantiated child AudioSource. Start sets PlaySound as
 * the AnimationQueue's audio delegate. Volume is 75% outside the box and full inside; for example,
 * 0.8 becomes 0.6 outside.
 */
using UnityEngine;

public class AudioControl : MonoBehaviour {

    public GameObject prefabSource;

    private GameObject obj;
    private AudioSource source;

    private bool boxMode = false;

    void Start () {
        obj = (GameObject)UnityEngine.Object.Instantiate(prefabSource);
        source = obj.GetComponent<AudioSource>();
        obj.transform.SetParent(transform, false);
     
        AnimationQueue anim = GetComponent<AnimationQueue>();
        if (anim != null) {
            anim.audioDelegate = PlaySound;
        }

        boxMode = false;
    }

    void Update () {
    
    }

    public void PlaySound(AudioClip _clip, float _volume) {
        // Sounds requested before Start has created the source are dropped.
        if (source == null) {
            return;
        }
        source.clip = _clip;
        source.volume = boxMode ? _volume : _volume * 0.75f;
		source.Play ();
    }

    public void OnEnterBox() {
        boxMode = true;
    }

    public void OnLeaveBox() {
        boxMode = false;
    }
}
