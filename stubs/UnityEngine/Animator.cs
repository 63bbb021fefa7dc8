// Stand-in for Unity's Animator: a state machine read from the scene file (states with a length and a follow-up state,
// transitions on triggers and bools), calling the states' StateMachineBehaviours on enter and exit. No poses.
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex) { }
        public virtual void OnStateExit(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex) { }
    }

    public struct AnimatorStateInfo { }

    [System.Serializable]
    public class AnimatorStateData
    {
        public string name;
        public float length;       // 0: the state stays
        public string next;        // entered when length has elapsed
        public string[] behaviours; // StateMachineBehaviour type names
        public GameObject[] active; // shown in this state, hidden in the states that don't list them (what the clips animate)
        internal List<StateMachineBehaviour> instances;
    }

    [System.Serializable]
    public class AnimatorTransitionData
    {
        public string from;        // "": any state
        public string to;
        public string trigger;
        public string boolName;
        public bool boolValue;
    }

    public class Animator : Behaviour
    {
        public string defaultState;
        public AnimatorStateData[] states;
        public AnimatorTransitionData[] transitions;
        public string currentState { get; private set; }
        private float stateTime;
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();
        private HashSet<string> triggers = new HashSet<string>();

        public void SetTrigger(string _name) { triggers.Add(_name); Evaluate(); }
        public void SetBool(string _name, bool _value) { bools[_name] = _value; Evaluate(); }
        public bool GetBool(string _name) { bool v; return bools.TryGetValue(_name, out v) && v; }

        // like Unity, enabling starts at the default state and disabling forgets state and parameters
        void OnEnable() { currentState = null; Enter(defaultState); }
        void OnDisable() { currentState = null; bools.Clear(); triggers.Clear(); }

        void Update()
        {
            if (currentState == null) return;
            stateTime += Time.deltaTime;
            AnimatorStateData s = Find(currentState);
            if (s != null && s.length > 0f && stateTime >= s.length && !string.IsNullOrEmpty(s.next)) Enter(s.next);
            Evaluate();
        }

        // the first transition from the current state (or any other state) whose trigger is set and bool matches
        private void Evaluate()
        {
            if (currentState == null) return;
            foreach (AnimatorTransitionData t in transitions ?? new AnimatorTransitionData[0])
            {
                bool any = string.IsNullOrEmpty(t.from), hasTrigger = !string.IsNullOrEmpty(t.trigger), hasBool = !string.IsNullOrEmpty(t.boolName);
                if (any ? t.to == currentState : t.from != currentState) continue;
                if (!hasTrigger && !hasBool || hasTrigger && !triggers.Contains(t.trigger) || hasBool && GetBool(t.boolName) != t.boolValue) continue;
                if (hasTrigger) triggers.Remove(t.trigger);
                Enter(t.to);
                return;
            }
        }

        private void Enter(string _state)
        {
            AnimatorStateData old = Find(currentState);
            currentState = _state;
            stateTime = 0f;
            if (old != null) foreach (StateMachineBehaviour b in Behaviours(old)) b.OnStateExit(this, new AnimatorStateInfo(), 0);
            if (currentState != _state) return; // an exit callback disabled the animator or moved it on
            AnimatorStateData s = Find(_state);
            foreach (AnimatorStateData other in states ?? new AnimatorStateData[0])
                foreach (GameObject go in other.active ?? new GameObject[0])
                    go.SetActive(s != null && s.active != null && System.Array.IndexOf(s.active, go) >= 0);
            if (s != null) foreach (StateMachineBehaviour b in Behaviours(s)) b.OnStateEnter(this, new AnimatorStateInfo(), 0);
        }

        private AnimatorStateData Find(string _name)
        {
            foreach (AnimatorStateData s in states ?? new AnimatorStateData[0]) if (s.name == _name) return s;
            return null;
        }

        private List<StateMachineBehaviour> Behaviours(AnimatorStateData _s)
        {
            if (_s.instances == null)
            {
                _s.instances = new List<StateMachineBehaviour>();
                foreach (string n in _s.behaviours ?? new string[0])
                {
                    StateMachineBehaviour b = (StateMachineBehaviour)System.Activator.CreateInstance(SceneFile.FindType(n), true);
                    b.name = n;
                    _s.instances.Add(b);
                }
            }
            return _s.instances;
        }
    }
}
