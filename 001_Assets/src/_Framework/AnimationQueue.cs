/*
 * Plays animations from a queue of named sets on the Animation component, choosing one weighted
 * random clip per set. QueueAnimationSet appends identifiers, and Update advances whenever the
 * current clip has stopped or a skip was requested. PlayNextAni pops the head, resolves it to a
 * set, plays or crossfades one clip and triggers its sound through the delegate or the
 * AudioSource. The complete flag is set when the queue runs dry, an identifier is unknown, or a
 * skip or stop occurs. With idleOnComplete, the first set in anims is replayed as idle.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/**
 * @desc handles a queue of animations
 * @category ai
 */

[System.Serializable]
public class AnimationInstance {
  public string    animName;
  public int       weight;
  public AudioClip sound;
  public float     speed  = 1.0f;
  public float     volume = 1.0f;  
}

[System.Serializable]
public class AnimationSet{
  public string               identifier;
  public AnimationInstance[]  anims;
  
  public AnimationSet(string _identifier, AnimationInstance[] _anims)
  {
    identifier  = _identifier;
    anims       = _anims;
  }
  
  /// <summary>
  /// Each animation index is added to the pool weight times. With weights 2, 0, 1 the pool is [0,
  /// 0, 2], so the first clip wins two times in three and the zero-weight clip never plays.
  /// </summary>
  public AnimationInstance GetRandomAni() 
  {    
    if (anims.Length == 0){
      Debug.LogError("no animations defined in this set");
      return null;
    }
      
    List<int> pool = new List<int>();
    int counter = 0;
    foreach ( AnimationInstance ani in anims)
    {
      for (int i=0; i<ani.weight; i++)
        pool.Add( counter );
      counter++;
    }  
    // no weights set: every animation is as likely
    if (pool.Count == 0)
      return anims[ Random.Range(0, anims.Length) ];
        
    // The int overload of Random.Range excludes its upper bound, so every pool index can be
    // chosen.
    int randomWeight = Random.Range(0, pool.Count);
    int aniIndex = pool[ randomWeight ];
    return anims[ aniIndex ];
  }  
}

[RequireComponent(typeof(UnityEngine.Animation))]
public class AnimationQueue : MonoBehaviour 
{
  // holds all possible animations
  public List<AnimationSet> anims                   = new List<AnimationSet>();
  // holds the current animations
  private List<string>      queue                   = new List<string>();
  public string             currentAniName;
  public bool               DEBUG                   = false;  
  /// <summary>
  /// When set, an empty queue replays the first set in anims instead of leaving the object without
  /// a clip.
  /// </summary>
  public bool               idleOnComplete          = false;
  // crossfading animtion speed - when animations are skipped with crossfading
  public float              crossFadeSpeed          = 0.2f;
  
  // when set, this function is called to play sounds, otherwise the audiosource is used
  public PlaySound          audioDelegate;
    
  private AnimationSet      currentSet;
  private AnimationInstance currentAni;
  private bool              complete                  = false;
  private bool              skipped                   = false;
  
  protected void Awake() {
  }
  
  public void QueueAnimationSet(string setIdentifier)
  {    
    queue.Add( setIdentifier );
    complete = false;
    if (DEBUG)
      print("(" + gameObject + ") -> animationqueue: added: " + setIdentifier + "  queue: " + Utils.ListToString(queue));
  }  
  
  protected void Update () 
  {
    // A pending skip forces the next clip even while the current one is still playing.
    if ( skipped || 
         currentAni == null || 
         !GetComponent<UnityEngine.Animation>().IsPlaying(currentAni.animName) )
      PlayNextAni();
  }
  
  private void PlayNextAni () 
  {    
    // Without idleOnComplete this returns early, so Update calls again each frame until something
    // is queued.
    if ( queue.Count == 0 ) {
      complete = true;
      if (!idleOnComplete)
        return;
      // fallback to first anim (idle)
      currentSet = anims[0];
    }
    else
    {      
      // remove first entry by taking the first 
      string identifier = queue[0];
      complete = false;
      currentSet = GetSetByIdentifier( identifier );
      // remove the taken entry from the queue
      queue.RemoveAt(0);
    }
    
    // An unknown identifier falls back to the first set and counts as complete.
    if ( currentSet == null ) {
      complete = true;
      currentSet = anims[0];
      Debug.LogWarning("fallback to idle animation set!");
    }  

    
    currentAni = currentSet.GetRandomAni();
    currentAniName = currentAni.animName;
    
    // play animation
    if ( skipped ) {
      // After a skip the new clip blends in over crossFadeSpeed seconds instead of cutting hard.
      GetComponent<UnityEngine.Animation>().CrossFade( currentAni.animName, crossFadeSpeed );
      GetComponent<UnityEngine.Animation>()[ currentAni.animName ].speed = currentAni.speed;
      skipped = false;
    }
    else
    {      
      GetComponent<UnityEngine.Animation>().Play( currentAni.animName );
      GetComponent<UnityEngine.Animation>()[ currentAni.animName ].speed = currentAni.speed;
    }
    
    // trigger sound
    if ( audioDelegate != null ){
      // The delegate is called even when the instance has no sound assigned.
      audioDelegate( currentAni.sound, currentAni.volume );
    }
    else if ( GetComponent<AudioSource>() != null && currentAni.sound != null )
    {
      AudioSource audio = GetComponent<AudioSource>();
      audio.clip   = currentAni.sound;
      audio.volume = currentAni.volume;
      audio.Play();
    }
  }
  
  private AnimationSet GetSetByIdentifier( string _identifier ){

    for ( int i=0; i<anims.Count; i++ )
    {      
      AnimationSet entry = anims[i];
      if (entry.identifier == _identifier)
        return entry;
    }
    Debug.LogWarning("animation identifier not found: " + _identifier);
    return null;
  }
  
  public bool IsAnimationComplete(){
    return complete;
  }
  
  /// <summary>
  /// Takes effect on the next Update, which crossfades to the next queued clip.
  /// </summary>
  public void SkipAnimation(){
    complete = true;
    skipped  = true;
  }
  
  public void StopAnimation(){
    GetComponent<UnityEngine.Animation>().Stop();
    complete = true;
  }
  
  public AnimationSet GetCurrentSet(){
    return currentSet;
  }
  
  public AnimationInstance GetCurrentAnim(){
    return currentAni;
  }
  
  public void ClearQueue() {
    // Only pending entries are dropped; the current clip keeps playing and complete is unchanged.
    queue.Clear();
  }
}
