// Stand-in for Unity: animators keep their bool and int parameters and the state played; clips are
// blank, so no animation event fires by itself (a run sends one with GameObject.SendMessage).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

        [SerializeField] private RuntimeAnimatorController m_Controller;

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }
        public float speed { get; set; } = 1f;

        /// <summary>The state named by the last Play call, or null (for runs and tests to read).</summary>
        public string LastPlayed { get; private set; }

        public void SetBool(string name, bool value) => _bools[name] = value;
        public void SetInteger(string name, int value) => _ints[name] = value;

        /// <summary>Not kept: nothing reads a float parameter.</summary>
        public void SetFloat(string name, float value) { }

        public bool GetBool(string name) => _bools.TryGetValue(name, out bool value) && value;
        public int GetInteger(string name) => _ints.TryGetValue(name, out int value) ? value : 0;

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
        public bool Play() => true;

        public void Stop() { }
    }
}
