/*
 * A suspicious visitor that claims a free chair, walks to it and sits, asking the level for the
 * next customer along the way. Clicking it while seated queues the player to come over. On
 * arrival, a timed talk runs, and a random roll then either replaces it with a transformed
 * customer or makes it stand and walk out through the entry and exit points. Clicking while it
 * walks raises bonus speed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

using ContactZoo.Configs;
using ContactZoo.Level;
using ContactZoo.Controllers;
using ContactZoo.Sound;

namespace ContactZoo.Characters
{
    public class SuspiciousController : Character, IPointerClickHandler
    {
        private const string SIT_ANIM_STR = "IsSit";
        private const string ANIMATOR_MOVING_VECTOR_STR = "MovingVector";
        private const string ANIMATOR_WALK_DOWN_STR = "WalkDown";
        private const string ANIMATOR_WALK_RIGHT_STR = "WalkRight";
        

        [SerializeField] private CustomerStats _stats;
        [SerializeField] private ParticleSystem _successParticles;
        [SerializeField] private Transform _playerStandPosition;

        [SerializeField] private StationTimer _suspiciousTimer;

        private ICustomerConfig _destinatedConfig;
        private StandardLevelController _levelController;

        private bool _isVip;

        public override ICharacterStats Stats
        {
            get { return _stats; }
        }

        public Transform PlayerStandPosition
        {
            get { return _playerStandPosition; }
        }
        
        public bool IsSit { get; private set; }
        public IChairPoint Chair { get; private set; }

        public void Init(ICustomerConfig destinatedConfig, StandardLevelController levelController, bool isVip)
        {
            _destinatedConfig = destinatedConfig;

            _levelController = levelController;

            _suspiciousTimer.Toggle(false);
            _successParticles.Stop();
            _isVip = isVip;

            // With no free chair, the visitor neither claims a seat nor walks, and it never sits.
            Chair = _levelController.GetFreeChair();

            if (Chair != null)
            {
                // The chair is claimed before walking, so no one else can take it during the
                // entrance.
                Chair.SetCustomer(this);

                InitialWalk(_levelController.EnterPoint.position, Chair.LevelObject.StandPosition.position, () =>
                {
                    Sit();

                    WwiseAudioControlService.Instance.TriggerEvent("Play_Guest");

                    _levelController.TryGetNextCustomer(false);
                });
            }

            // This request runs whether or not a chair was found. Sit and the arrival callback
            // each make further requests.
            _levelController.TryGetNextCustomer(false);
        }

        private void Sit()
        {
            IsSit = true;

            _animator.SetFloat(ANIMATOR_MOVING_VECTOR_STR, 0);
            _animator.SetBool(SIT_ANIM_STR, true);
            
            if (_levelController != null)
            { 
                _levelController.TryGetNextCustomer(false);                
            }

        }

        private void Stand()
        {
            IsSit = false;
            _animator.SetBool(SIT_ANIM_STR, false);

            // Standing frees the chair, and the level is asked again, this time with true.
            Chair.SetCustomer(null);
                      
            _levelController.TryGetNextCustomer(true);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsSit)
            {
                // This condition is handed to the player's queue so it can check whether the
                // visitor is still seated.
                Func<bool> checkOccupied = () => IsSit;
                _levelController.Player.AddToQueue(this, _playerStandPosition.position, TryToTransformate, checkOccupied, transform.position);
            }
            else
                IncreaseBonusSpeed();
        }

        private IEnumerator _transformateCoroutine;
        private void TryToTransformate()
        {
            float rollValue = UnityEngine.Random.value;

            // Any talk already running is stopped first, so two timers never run at once.
            if (_transformateCoroutine != null)
                StopCoroutine(_transformateCoroutine);

            _transformateCoroutine = TryToTransformateCoroutine();
            StartCoroutine(_transformateCoroutine);            
        }

        private IEnumerator TryToTransformateCoroutine()
        {
            // The outcome is rolled at the start, but it is applied only after the talk finishes.
            float rollValue = UnityEngine.Random.value;
            float currentTime = 0;
            // A higher service coefficient shortens the talk. For example, 0.25 gives 1.5 × 0.75 =
            // 1.125 seconds.
            float tryTime = 1.5f * (1 - _levelController.Player.Stats.ServiceCoefficient);
            _levelController.Player.SetService(true);
            _suspiciousTimer.Toggle(true);
            while (currentTime < tryTime)
            {
                // The timer runs down from 1 toward 0 as the talk progresses.
                UpdateServiceTime(1 - currentTime / tryTime);
                currentTime += Time.deltaTime;
                yield return null;
            }
            _suspiciousTimer.Toggle(false);
            _levelController.Player.SetService(false);

            // For example, with a success chance of 0.4, a roll of 0.35 converts the visitor and a
            // roll of 0.6 sends it away.
            if (rollValue <= GameSettings.GameConfig.SuspiciousSuccessChance)
            {
                TransformToCustomer();
                _levelController.RemoveSuspicious();
            }
            else
            {
                StartCoroutine(LeaveCoroutine());
            }
        }

        private IEnumerator LeaveCoroutine()
        {
            Stand();
            // A short pause after standing, before walking off.
            yield return new WaitForSeconds(0.2f);
            // The visitor walks back to the entry point, then goes directly to the exit, and is
            // removed from the level only once there.
            WalkToPoint(_levelController.EnterPoint.position, () =>
            {
                DirectWalkToPoint(_levelController.ExitPoint.position, () =>
                {
                    _levelController.RemoveSuspicious();
                    Destroy(gameObject);
                });
            });
        }

        public override void UpdateServiceTime(float time)
        {
            _suspiciousTimer.SetValue(time);
        }

        private void TransformToCustomer()
        {            
            // The particles are detached so they outlive this object. They are destroyed half a
            // second later.
            _successParticles.transform.SetParent(null);
            _successParticles.Play();

            // The level is handed this visitor before its own Destroy, which Unity carries out at
            // the end of the frame.
            _levelController.AddTransformedCustomer(this, _destinatedConfig, _isVip);

            Destroy(_successParticles.gameObject, .5f);

            Destroy(gameObject);
        }

        private void Update()
        {
            // A seated visitor skips walk animation. Sit has already zeroed the movement value.
            if (!IsSit)
                UpdateWalkAnimator();
        }

        private void UpdateWalkAnimator()
        {
            float magnitude = Mathf.Abs(_velocity.magnitude);
            float velocityX = NormalizeVelocity(_velocity.x);
            float velocityY = NormalizeVelocity(_velocity.y);

            _animator.SetFloat(ANIMATOR_MOVING_VECTOR_STR, magnitude);
            _animator.SetFloat(ANIMATOR_WALK_DOWN_STR, -velocityY);
            _animator.SetFloat(ANIMATOR_WALK_RIGHT_STR, velocityX);

            if (magnitude > 0)
                _animator.speed = Speed * _animationSpeedCoefficient;
            else
                _animator.speed = 1;
        }
    }
}
