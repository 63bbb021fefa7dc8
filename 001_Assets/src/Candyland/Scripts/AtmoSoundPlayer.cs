/*
 * Plays looping ambience that depends on where the main camera is on the ground plane, plus
 * one-shot random sounds at random intervals. Start creates two looping child AudioSources, and
 * SetActive, which must come after Start, starts the default clip on the first one. While a source
 * is active, Update either looks for the area that contains the camera or, if a crossfade is
 * running, advances it. On an area change, UpdateAtmoAreas starts the new clip silently on the
 * idle source, then UpdateAtmoAreaFading crossfades both over FadeTime and makes the new source
 * the active one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AtmoSoundArea
{
    /// <summary>
    /// Each Rect is matched in world x and z: UpdateAtmoAreas tests the camera's x and z against
    /// the Rect's x and y, and the gizmos draw it the same way.
    /// </summary>
    public List<Rect> rects;
    public AudioClip clip;
    public float volume = 1.0f;

    /// <summary>
    /// True as soon as any rectangle holds the point; an empty list gives false.
    /// </summary>
    public bool Contains(Vector2 pos)
    {
        for (int i = 0; i < rects.Count; ++i)
        {
            if (rects[i].Contains(pos))
            {
                return true;
            }
        }

        return false;
    }
}

public class AtmoSoundPlayer : MonoBehaviour {
   
    /// <summary>
    /// The two sources take turns: the one indexed by activeAtmo is audible, and the other takes
    /// the next clip during a crossfade.
    /// </summary>
    GameObject[] atmoObject = new GameObject[2];
    /// <summary>
    /// Target volume of each source before GlobalAreaVolume is applied.
    /// </summary>
    float[] atmoVolume = new float[2];
    /// <summary>
    /// -1 while the player is switched off, and Update then skips all area handling.
    /// </summary>
    int activeAtmo = -1;
    /// <summary>
    /// Index into soundAreas of the ambience now playing; -1 means the default clip.
    /// </summary>
    int currAtmoArea = -1;
    public AudioClip defaultAtmo;
    public Vector2 TestPointOffset = Vector2.zero;
    /// <summary>
    /// Seconds left before the next random sound; at zero or below, Update no longer counts down.
    /// </summary>
    float      nextRandomSound = 0.0f;
    public float defaultAtmoVolume = 1.0f;
    public List<AtmoSoundArea> soundAreas = new List<AtmoSoundArea>();
    public List<AudioClip> randomSounds = new List<AudioClip>();
    public float RandomSoundIntervalMin = 5.0f;
    public float RandomSoundIntervalMax = 10.0f;
    public float RandomSoundVolume = 1.0f;
    public float FadeTime = 1.0f;
    /// <summary>
    /// While above zero a crossfade is running, and area checks wait until it ends.
    /// </summary>
    float fadeTimeLeft = 0.0f;
    public float GlobalAreaVolume = 1.0f;

    /// <summary>
    /// Switches every AtmoSoundPlayer in the scene; each one logs an error and does nothing if its
    /// Start has not run yet.
    /// </summary>
    static public void SetEnabled(bool enabled)
    {
        AtmoSoundPlayer[] players = (AtmoSoundPlayer[]) UnityEngine.Object.FindObjectsOfType(typeof(AtmoSoundPlayer));
        for (int i=0; i < players.Length; ++i)
        {
            players[i].SetActive(enabled);
        }
    }                

    bool init = false;

	// Use this for initialization
    void Start()
    { 
        atmoObject[0] = new GameObject("_AtmoSound0");
        atmoObject[0].transform.parent = transform;
        atmoObject[0].AddComponent<AudioSource>();
        atmoObject[0].GetComponent<AudioSource>().loop = true;
        atmoObject[1] = new GameObject("_AtmoSound1");
        atmoObject[1].transform.parent = transform;
        atmoObject[1].AddComponent<AudioSource>();
        atmoObject[1].GetComponent<AudioSource>().loop = true;
        init = true;
    }

    public void SetActive(bool active)
    {
        if (!init)
        {
            Debug.LogError("AtmoSoundPlayer: calling SetActive before Start - sounds cannot be activated");
            return;
        }
        
        if (active)
        {
            nextRandomSound = GetNextRandomSoundInterval();

            // The default clip starts at once on source 0 with no fade and without
            // GlobalAreaVolume, and source 0 becomes the active one.
            atmoVolume[0] = defaultAtmoVolume;
            atmoObject[0].GetComponent<AudioSource>().clip = defaultAtmo;
            atmoObject[0].GetComponent<AudioSource>().volume = atmoVolume[0];
            atmoObject[0].GetComponent<AudioSource>().Play();
            activeAtmo = 0;
            currAtmoArea = -1;
        }
        else
        {                       
            // A negative value stops the random sound countdown in Update until SetActive(true)
            // sets it again.
            nextRandomSound = -1.0f;

            atmoObject[0].GetComponent<AudioSource>().Stop();
            atmoObject[1].GetComponent<AudioSource>().Stop();
            activeAtmo = -1;
            currAtmoArea = -1;
        }
    }

	// Update is called once per frame
	void Update () {
        if (nextRandomSound > 0)
        {
            nextRandomSound -= Time.deltaTime;
            if (nextRandomSound <= 0)
            {
                PlayRandomSound();
            }
        }

        // Area checks and crossfades only happen while a source is active, and never in the same
        // frame.
        if (activeAtmo != -1)
        {
            if (fadeTimeLeft > 0)
            {
                UpdateAtmoAreaFading();
            }
            else
            {
                UpdateAtmoAreas();
            }
        }
	}

    private float GetNextRandomSoundInterval()
    {        
        return UnityEngine.Random.Range(RandomSoundIntervalMin, RandomSoundIntervalMax);
    }

    private void PlayRandomSound()
    {
        if (randomSounds.Count == 0)
        {
            return;
        }

        int rand = UnityEngine.Random.Range(0, randomSounds.Count);
        AudioClip clip = randomSounds[rand];
        UnityEngine.AudioSource.PlayClipAtPoint(clip, Camera.main.transform.position, RandomSoundVolume);
        // The clip length is added so that sounds do not overlap: a 3 s clip and a drawn interval
        // of 7 s give 10 s to the next sound.
        nextRandomSound = clip.length + GetNextRandomSoundInterval();
    }

    void OnDrawGizmosSelected()
    {   
        foreach (AtmoSoundArea area in soundAreas) 
        {
            foreach (Rect rect in area.rects) 
            {
                // The rectangles are drawn on the x/z plane as boxes 10 units tall, which matches
                // how Contains is tested at runtime.
                Vector3 center = new Vector3(rect.center.x, 0, rect.center.y);
                Vector3 size = new Vector3(rect.width, 10, rect.height);
                Gizmos.DrawWireCube(center, size);
            }            
        }

        if (Camera.main != null)
        {
            Vector3 cameraPos = Camera.main.transform.position;
            cameraPos.x += TestPointOffset.x;
            cameraPos.y = 0.0f;
            cameraPos.z += TestPointOffset.y;
            // This vertical line marks the point that is tested against the areas: the camera
            // position moved by TestPointOffset.
            Gizmos.DrawLine(cameraPos, cameraPos + 10.0f*Vector3.up);
        }
    }
       
    void UpdateAtmoAreas()
    {                  
        Vector2 cameraPos = new Vector2();        
        cameraPos.x = Camera.main.transform.position.x + TestPointOffset.x;
        cameraPos.y = Camera.main.transform.position.z + TestPointOffset.y;

        int newAtmoArea = -1;
        // When areas overlap, the first one in the list wins.
        for (int i = 0; i < soundAreas.Count; ++i)
        {
            if (soundAreas[i].Contains(cameraPos))
            {                
                newAtmoArea = i;
                break;
            }
        }

        if (currAtmoArea != newAtmoArea)
        {
            // The new clip goes to whichever source is not active.
            int toFadeIn = 0;
            if (activeAtmo == 0)
            {
                toFadeIn = 1;
            }


            AudioClip newClip = null;
            if (newAtmoArea == -1)
            {
                newClip = defaultAtmo;
                atmoVolume[toFadeIn] = defaultAtmoVolume;
            }
            else
            {
                newClip = soundAreas[newAtmoArea].clip;
                atmoVolume[toFadeIn] = soundAreas[newAtmoArea].volume;
            
            }

            atmoObject[toFadeIn].GetComponent<AudioSource>().clip = newClip;
            // The new source starts silent, and UpdateAtmoAreaFading raises its volume.
            atmoObject[toFadeIn].GetComponent<AudioSource>().volume = 0;
            atmoObject[toFadeIn].GetComponent<AudioSource>().Play();

            Debug.Log(String.Format("AtmoArea: {0} -> {1})", currAtmoArea, newAtmoArea));
            currAtmoArea = newAtmoArea;
            // Setting fadeTimeLeft makes Update call UpdateAtmoAreaFading from the next frame on.
            fadeTimeLeft = FadeTime;
        }
    }

    void UpdateAtmoAreaFading()
    {      
        // With FadeTime 1 and 0.25 s left, the factor is 0.25: the old source plays at 25% of its
        // volume and the new one at 75%.
        float fadeOutFactor = fadeTimeLeft / FadeTime;
        int toFadeIn = activeAtmo == 0 ? 1 : 0;
        atmoObject[activeAtmo].GetComponent<AudioSource>().volume = fadeOutFactor * GlobalAreaVolume * atmoVolume[activeAtmo];
        atmoObject[toFadeIn].GetComponent<AudioSource>().volume = (1.0f - fadeOutFactor) * GlobalAreaVolume * atmoVolume[toFadeIn];

        fadeTimeLeft -= Time.deltaTime;

        // When time runs out, the old source is stopped and the new one is set to its full level
        // and becomes active.
        if (fadeTimeLeft < 0.0)
        {
            atmoObject[activeAtmo].GetComponent<AudioSource>().volume = 0;
            atmoObject[activeAtmo].GetComponent<AudioSource>().Stop();
            activeAtmo = toFadeIn;
            atmoObject[activeAtmo].GetComponent<AudioSource>().volume = GlobalAreaVolume * atmoVolume[activeAtmo];
        }
    }
}
