// Stand-in for Unity: animators keep their parameters and the state played; clips are blank, so no
// animation event fires by itself (a run sends one with GameObject.SendMessage).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> _ints = new Dictionary<string, int>();
        private readonly HashSet<string> _triggers = new HashSet<string>();

        [SerializeField] private RuntimeAnimatorController m_Controller;

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }
        public float speed { get; set; } = 1f;

        /// <summary>The state named by the last Play call, or null (for runs and tests to read).</summary>
        public string LastPlayed { get; private set; }

        public void SetBool(string name, bool value) => _bools[name] = value;
        public void SetFloat(string name, float value) => _floats[name] = value;
        public void SetInteger(string name, int value) => _ints[name] = value;
        public void SetTrigger(string name) => _triggers.Add(name);
        public void ResetTrigger(string name) => _triggers.Remove(name);

        public bool GetBool(string name) => _bools.TryGetValue(name, out bool value) && value;
        public float GetFloat(string name) => _floats.TryGetValue(name, out float value) ? value : 0f;
        public int GetInteger(string name) => _ints.TryGetValue(name, out int value) ? value : 0;

        /// <summary>Whether the trigger is set and not yet reset (for runs and tests to read).</summary>
        public bool GetTrigger(string name) => _triggers.Contains(name);

        public void Play(string stateName) => LastPlayed = stateName;
    }

    /// <summary>Information about an animator state; carries nothing here.</summary>
    public struct AnimatorStateInfo
    {
    }

    /// <summary>A script on an animator state. Nothing calls these here; a run may, as the Animator would.</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>Legacy animation component: plays a blank default clip.</summary>
    public class Animation : Behaviour
    {
        public bool isPlaying { get; private set; }

        public bool Play()
        {
            isPlaying = true;
            return true;
        }

        public void Stop() => isPlaying = false;
    }
}
