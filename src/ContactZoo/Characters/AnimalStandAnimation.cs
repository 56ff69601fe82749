/*
 * Every few seconds, picks a random idle variant for a stand character by setting the Animator's
 * IdleType integer. The wait is redrawn each time between the serialized minimum and maximum.
 */
using UnityEngine;

namespace ContactZoo.Characters
{
    /// <summary>
    /// This class starts random idle animations for character on animal idle stand.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class AnimalStandAnimation : MonoBehaviour
    {
        private const string ANIMATION_STATE_STR = "IdleType";
        
        [SerializeField] private int _idleAnimationsCount = 3;
        [SerializeField] private float _minDefaultAnimTime = 5f;
        [SerializeField] private float _maxDefaultAnimTime = 10f;

        private Animator _animator;
        private float _currentTime;
        private float _currentMaxTime;

        private void Start()
        {
            _animator = GetComponent<Animator>();
            _currentMaxTime = Random.Range(_minDefaultAnimTime, _maxDefaultAnimTime);
        }

        /// <summary>
        /// Each few seconds start another idle animation.
        /// </summary>
        private void Update()
        {
            _currentTime += Time.deltaTime;
            
            if (_currentTime > _currentMaxTime)
            {
                _currentTime = 0f;
                _currentMaxTime = Random.Range(_minDefaultAnimTime, _maxDefaultAnimTime);

                // The integer overload of Random.Range excludes its upper bound, so with
                // _idleAnimationsCount of 3 it returns 1 or 2, and IdleType becomes 2 or 3.
                _animator.SetInteger(ANIMATION_STATE_STR, Random.Range(1, _idleAnimationsCount) + 1);
            }
        }
    }
}
