// Stand-in for Unity's legacy Animation component and AudioSource: clips play for their length, then stop; no pose and no sound.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationState
    {
        public string name;
        public float time;
        public float speed = 1f;
        public float length;
        public bool enabled;
    }

    public sealed class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public AnimationClip[] clips;
        private List<AnimationState> states;

        private List<AnimationState> States()
        {
            if (states == null)
            {
                states = new List<AnimationState>();
                foreach (AnimationClip c in clips ?? new AnimationClip[0]) if (c != null) AddClip(c, c.name);
                if (clip != null && this[clip.name] == null) AddClip(clip, clip.name);
            }
            return states;
        }

        public AnimationState this[string _name] { get { return States().Find(s => s.name == _name); } }
        public bool isPlaying { get { return States().Exists(s => s.enabled); } }
        public IEnumerator GetEnumerator() { return States().GetEnumerator(); }

        public void AddClip(AnimationClip _clip, string _newName)
        {
            AnimationState s = this[_newName];
            if (s == null) states.Add(s = new AnimationState { name = _newName });
            s.length = _clip.length;
        }

        // like Unity: stops the others; a state already playing goes on without rewinding
        public bool Play(string _animation)
        {
            AnimationState s = this[_animation];
            if (s == null) return false;
            foreach (AnimationState o in states) if (o != s) o.enabled = false;
            if (!s.enabled) s.time = 0f;
            s.enabled = true;
            return true;
        }

        /// <summary>
        /// Switches at once with no blending, unlike Unity, which fades over the given length.
        /// </summary>
        public void CrossFade(string _animation, float _fadeLength) { Play(_animation); }
        public bool IsPlaying(string _name) { AnimationState s = this[_name]; return s != null && s.enabled; }
        public void Sample() { }

        public void Stop()
        {
            foreach (AnimationState s in States()) { s.enabled = false; s.time = 0f; }
        }

        void Update()
        {
            foreach (AnimationState s in States())
            {
                if (!s.enabled) continue;
                s.time += Time.deltaTime * s.speed;
                // Every state stops at its length here, whatever the clip's wrap mode, while in
                // Unity a looping clip keeps playing.
                if (s.time >= s.length) { s.enabled = false; s.time = 0f; }
            }
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        public bool isPlaying { get; private set; }
        internal AudioClip lastOneShot;
        internal static AudioClip lastClipAtPoint;
        private float played;

        public void Play() { isPlaying = clip != null; played = 0f; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Only records the clip; the volume scale is ignored and nothing plays.
        /// </summary>
        public void PlayOneShot(AudioClip _clip, float _volumeScale) { lastOneShot = _clip; }
        public static void PlayClipAtPoint(AudioClip _clip, Vector3 _position, float _volume = 1f) { lastClipAtPoint = _clip; }

        void Update()
        {
            if (isPlaying && !loop && (played += Time.deltaTime) >= clip.length) isPlaying = false;
        }
    }
}
