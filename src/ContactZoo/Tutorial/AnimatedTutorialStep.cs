/*
 * A tutorial step that requires an Animator on its object and caches it in Awake.
 */
using UnityEngine;

namespace ContactZoo.Tutorial
{
    [RequireComponent(typeof(Animator))]
    public class AnimatedTutorialStep : TutorialStep
    {
        private Animator _animator;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }
    }
}
