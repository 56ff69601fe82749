/*
 * Drives an Animator through its integer IdleState parameter and hands the index of each finished
 * animation to a callback set in Init.
 */
using UnityEngine;

namespace ContactZoo.Minigames
{
    [RequireComponent(typeof(Animator))]
    public class SnapObjectController : MonoBehaviour
    {
        private const string ANIMATOR_STATE_VAR_NAME = "IdleState";

        private Animator _animator;
        private System.Action<int> _onAnimationEndCallback;
        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void Init(int animState, System.Action<int> callback)
        {
            // Init can come before Awake, so the Animator is fetched here if it is missing.
            if (_animator == null)
            {
                Awake();
            }

            SetAnimationState(animState);
            _onAnimationEndCallback = callback;
        }

        /// <summary>
        /// Forwards the index of a finished animation to the Init callback; with no callback set,
        /// the index is ignored.
        /// </summary>
        private void OnAnimationEnd(int animationIndex)
        {
            if (_onAnimationEndCallback != null)
            {
                _onAnimationEndCallback(animationIndex);
            }
        }

        public void SetAnimationState(int index)
        {
            _animator.SetInteger(ANIMATOR_STATE_VAR_NAME, index);
        }

        private void OnDestroy()
        {
            _onAnimationEndCallback = null;
        }
    }
}
