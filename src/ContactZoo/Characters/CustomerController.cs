/*
 * Drives one visitor through a MonsterLove state machine. Init picks the first state, and from
 * then on the State_Enter/Update/Exit methods move it between entering, sitting, queueing, being
 * served and leaving, together with callbacks from walks, player actions and station ends. A mood
 * with its own countdown drains each frame while the drain coroutine runs. It drops one step when
 * it reaches zero and rises when time is added, and the visitor leaves once BAD runs out. Wishes
 * come from a WishManagement object, and the wish set after a service decides whether the visitor
 * awaits another station, goes to the table or leaves. Chairs, the table point and the bonus point
 * are reserved and released through SetCustomer, and the level controller is told of drags, swaps
 * and departures.
 */
using ContactZoo.Configs;
using ContactZoo.Controllers;
using ContactZoo.Level;
using ContactZoo.Minigames;
using ContactZoo.Pathfinding;
using ContactZoo.Sound;
using MonsterLove.StateMachine;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ContactZoo.Characters
{
    /// <summary>
    /// The Unity EventSystems interfaces route pointer drags and clicks on this visitor into
    /// OnBeginDrag, OnDrag, OnEndDrag and OnPointerClick below.
    /// </summary>
    public class CustomerController : Character, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler
    {
        /// <summary>
        /// MonsterLove binds each state to the methods named after it, such as Sit_Enter,
        /// Sit_Update and Sit_Exit. A state with no such methods here only marks where the visitor
        /// is.
        /// </summary>
        public enum States
        {
            Entrance,
            WaitingChair,
            Walking,
            WaitService,
            Service,
            AfterService,
            Await,
            Sit,
            Queue,
            Leaving,
            BonusEntrance,
            BonusQueue,
            AwaitTableService
        }

        public delegate void OnBeginDragHandler(CustomerController customer);
        public delegate void OnEndDragHandler(CustomerController customer);
        public delegate void OnMoodChangeHandler(CustomerMood newMood);
        public delegate void OnTimeChangeHandler(float percent);

        /// <summary>
        /// OnChairWait and OnMoodTimeChange report the fraction of time left, from 1 down toward 0,
        /// not seconds.
        /// </summary>
        public event OnTimeChangeHandler OnChairWait;
        public event OnTimeChangeHandler OnMoodTimeChange;
        public event OnCustomerEnterHandler OnCustomerEnter;
        public event OnCustomerEnterHandler OnCustomerSit;
        public event OnEndAllServicesHandler OnEndAllServices;
        public event OnMoodChangeHandler OnMoodChange;

        public event OnBeginDragHandler OnBeginDragCustomer;
        public event OnEndDragHandler OnEndDragCustomer;

        /// <summary>
        /// Animator parameter names. IsFun and IsUgly are raised by the mood coroutine, and
        /// ForcedIdle is set whenever that coroutine is cut off by a state change.
        /// </summary>
        private const string ANIMATOR_IS_FUN_STR = "IsFun";
        private const string ANIMATOR_IS_UGLY_STR = "IsUgly";
        private const string ANIMATOR_IS_DISCUSS_STR = "IsDiscuss";
        private const string ANIMATOR_IS_SIT_STR = "IsSit";
        private const string ANIMATOR_MOVING_VECTOR_STR = "MovingVector";
        private const string ANIMATOR_WALK_DOWN_STR = "WalkDown";
        private const string ANIMATOR_WALK_RIGHT_STR = "WalkRight";
        private const string ANIMATOR_FORCE_IDLE_STR = "ForcedIdle";

        /// <summary>
        /// Incremented once per finished station in OnEndService and multiplied into the score by
        /// CalculateScore.
        /// </summary>
        public int StationsPassed { get; private set; }
        public ILevelPoint CurrentLevelPoint { get; private set; }

        [SerializeField] private CustomerUI _customerUI;
        [SerializeField] private GhostController _ghost;
        [SerializeField] private Transform _playerStandPosition;
        [SerializeField] private StationTimer _customerTimer;

        public Transform PlayerStandPosition { get { return _playerStandPosition; } }

        public bool IsVip { get; private set; }
        public override ICharacterStats Stats { get { return _stats; } }
        public CustomerUI UI { get { return _customerUI; } }
        public IStationConfig CurrentStationWish { get { return _wishManager.CurrentStationWish; } }
        public ICustomerConfig Config { get; private set; }
        public States CurrentState { get { return _fsm.State; } }
        public WishType CurrentWishType
        {
            get
            {
                if (_wishManager != null)
                    return _wishManager.CurrentWishType;

                return WishType.UNKNOWN;
            }
        }

        public CustomerMood CurrentMood { get; private set; }

        /// <summary>
        /// Seconds left in the current mood. It is refilled by SetMood, drained per frame and
        /// topped up by IncreaseMoodTime.
        /// </summary>
        public float MoodTimeLeft { get; private set; }

        private ICharacterStats _stats;
        private ILevelController _levelController;
        private IEnumerator _waitForLeaveCoroutine;

        private StateMachine<States> _fsm;

        /// <summary>
        /// True only while in Await or after sitting down in Sit. It gates OnBeginDrag and OnDrag.
        /// </summary>
        private bool _isDraggable = false;

        /// <summary>
        /// Full time of the current mood, refreshed by SetMood. DecreaseMoodTime divides by it to
        /// report a fraction.
        /// </summary>
        private float _baseMoodTime;

        /// <summary>
        /// Multiplies every mood drain. It is set from an upgraded chair in SitOnChair and reset to
        /// 1 in Sit_Exit.
        /// </summary>
        private float _moodDecreaseCoeff = 1f;
        private IEnumerator _moodDecreaseCoroutine;

        private IEnumerator _waitingChairCoroutine;
        
        /// <summary>
        /// True while Sit_Enter walks the last step to the chair, so Sit_Update keeps the walk
        /// animator running.
        /// </summary>
        private bool _isCorrectingPoint = false;

        private bool _isBonusLevel;

        private WishManagement _wishManager;

        private Sprite _ghostSprite;

        private IEnumerator _moodAnimationCoroutine;
        private IEnumerator _figuringOutCoroutine;

        /// <summary>
        /// Must run before any other member, because it creates _fsm and _wishManager, which the
        /// state methods and handlers use without null checks.
        /// </summary>
        public void Init(ICustomerConfig config, bool isVip, bool isBonusLevel = false, IChairPoint chairPoint = null)
        {
            StationsPassed = 0;
            Config = config;
            _stats = config.Stats;
            _ghostSprite = config.GhostSprite;

            _levelController = BaseLevelController.Instance;

            // Everything visual starts hidden; later states turn the UI and timer on when needed.
            _customerUI.Toggle(false);
            _ghost.Toggle(false);
            _customerTimer.Toggle(false);

            _baseSpeed = Config.BaseSpeed;
            IsVip = isVip;

            _animator.runtimeAnimatorController = Config.AnimatorController;

            _wishManager = new WishManagement(this, BaseLevelController.Instance, false);
            // Before the first state change: a visitor put on a chair sits, and shows its wish, at once.
            _customerUI.Init(this, Config.VerticalOffset);

            // State changes below run Enter methods at once, so the fields they read
            // (_wishManager, _levelController, _customerUI) are set above this line.
            _fsm = StateMachine<States>.Initialize(this);
            _isBonusLevel = isBonusLevel;
            if (chairPoint == null)
            {
                if (isBonusLevel)
                {
                    _fsm.ChangeState(States.BonusEntrance);
                }
                else
                {
                    _fsm.ChangeState(States.Entrance);
                }
            }
            else
            {
                // With a chair given, the visitor skips Entrance, is bound to the chair and placed
                // at its stand position, and the switch to Sit is passed as the teleport's
                // callback.
                _fsm.ChangeState(States.Walking);
                CurrentLevelPoint = chairPoint;
                CurrentLevelPoint.SetCustomer(this);
                TeleportToPoint(chairPoint.LevelObject.StandPosition.position, () =>
                {
                    _fsm.ChangeState(States.Sit);
                });
            }
            // Bonus visitors always start at MEDIUM. Others get a random mood between the config's
            // bounds, inclusive.
            if (_isBonusLevel)
                SetMood(CustomerMood.MEDIUM);
            else
                SetMood(GetRandomMood(Config.StartMoodMin, Config.StartMoodMax));


            _vizualization.SetVerticalOffset(Config.VerticalOffset);
        }

        public void ClearCurrentLevelPoint()
        {
            CurrentLevelPoint = null;
        }

        private void SitOnChair(IChairPoint chairPoint)
        {
            if (chairPoint != null)
            {
                Debug.Log(gameObject.name + " Sit on chair");
                chairPoint.Sit();
                chairPoint.SetCustomer(this, false);
                // Only an upgraded chair changes the drain rate. Example: a coefficient of 0.5
                // halves every per-frame drain while seated.
                _moodDecreaseCoeff = chairPoint.CurrentState == LevelObjectState.ACTIVE_UPGRADED 
                    ? GameSettings.GameConfig.ChairMoodCoefficient : 1f;
                if (OnCustomerSit != null)
                    OnCustomerSit(this);
            }
        }

        private void OnChairFree(IChairPoint chairPoint)
        {
            Debug.Log("Yay! Chair is free!");
            // Subscribed in WaitingChair_Enter. Re-entering Entrance runs the chair search again
            // and exits WaitingChair, which removes this handler.
            _fsm.ChangeState(States.Entrance);
        }

        private void Walking_Enter()
        {
            // Leaving a mood pose for walking: the fun/ugly loop is stopped and ForcedIdle is
            // raised.
            if(_moodAnimationCoroutine != null)
            {
                StopCoroutine(_moodAnimationCoroutine);
                _animator.SetBool(ANIMATOR_FORCE_IDLE_STR, true);
            }
        }
        
        private void Walking_Update()
        {
            UpdateWalkAnimator();
        }

        private void UpdateWalkAnimator()
        {
            // The y component is negated before being written, so WalkDown's sign is opposite to
            // the world y direction.
            float movingVec = Mathf.Abs(_velocity.magnitude);
            float walkRight = NormalizeVelocity(_velocity.x);
            float walkDown = NormalizeVelocity(_velocity.y);

            _animator.SetFloat(ANIMATOR_MOVING_VECTOR_STR, movingVec);
            _animator.SetFloat(ANIMATOR_WALK_DOWN_STR, -walkDown);
            _animator.SetFloat(ANIMATOR_WALK_RIGHT_STR, walkRight);

            // While moving, playback speed follows walk speed. Standing still resets it to 1.
            if (movingVec > 0f)
                _animator.speed = Speed * _animationSpeedCoefficient;
            else
                _animator.speed = 1f;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Runs even when the drag was never started (not draggable or no wish), so the ghost
            // is hidden, returned to the visitor and the controller is told every time.
            _ghost.Toggle(false);
            _levelController.EndDrag();
            _ghost.transform.position = transform.position;

            if (OnEndDragCustomer != null)
                OnEndDragCustomer(this);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // A drag starts only in a draggable state and once the wish is known. A visitor whose
            // wish is still UNKNOWN must be clicked first.
            if (_isDraggable)
            {
                if (_wishManager.CurrentWishType != WishType.UNKNOWN)
                {
                    _ghost.Toggle(true, _ghostSprite);
                    _levelController.BeginDrag(this);          
                    if (OnBeginDragCustomer != null)
                        OnBeginDragCustomer(this);
                }
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (_isDraggable)
            {
                // The ghost follows the mouse position converted to world space; the Vector2
                // conversion drops z.
                Vector2 toPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                _ghost.transform.position = toPos;
            }
        }

        public void OnDrop(ILevelPoint point)
        {
            // Releases the previous point before taking the new one. Then the swap is marked and
            // WaitService is entered, which runs the current state's Exit.
            if (CurrentLevelPoint != null)
                CurrentLevelPoint.SetCustomer(null, false);

            CurrentLevelPoint = point;
            _levelController.MarkSwapCharacters();
            _fsm.ChangeState(States.WaitService);
        }

        private void SetMood(CustomerMood mood, bool changeTime = true)
        {
            
            CurrentMood = mood;
            // The full time comes from the level controller per mood and VIP flag, so the same
            // mood can last differently for VIPs.
            _baseMoodTime = _levelController.GetMoodTime(mood, IsVip);
            if (OnMoodChange != null)
                OnMoodChange(mood);
            // With changeTime false the remaining time is kept. IncreaseMoodTime uses this to
            // carry overflow across mood steps.
            if (changeTime)
            {
                
                MoodTimeLeft = _baseMoodTime;
                if (OnMoodTimeChange != null)
                    OnMoodTimeChange(1f);
            }

            // Any running fun/ugly loop is stopped and its flags cleared before a new one may
            // start.
            if (_moodAnimationCoroutine != null)
            {
                StopCoroutine(_moodAnimationCoroutine);
                _animator.SetBool(ANIMATOR_IS_UGLY_STR, false);
                _animator.SetBool(ANIMATOR_IS_FUN_STR, false);
            }

            // Mood gestures play only in the idle waiting states. MEDIUM shows none.
            if (_fsm.State == States.Sit || _fsm.State == States.WaitService || _fsm.State == States.Queue)
            {
                if (CurrentMood != CustomerMood.MEDIUM)
                {
                    _moodAnimationCoroutine = MoodAnimationCoroutine();
                    StartCoroutine(_moodAnimationCoroutine);
                }
                else if (_moodAnimationCoroutine != null)
                {
                    StopCoroutine(_moodAnimationCoroutine);
                }
            }
        }

        /// <summary>
        /// While the mood is not MEDIUM, raises IsUgly (BAD) or IsFun (any other mood) every 5
        /// seconds.
        /// </summary>
        private IEnumerator MoodAnimationCoroutine()
        {
            while (CurrentMood != CustomerMood.MEDIUM)
            {
                yield return new WaitForSeconds(5f);
                var paramName = CurrentMood == CustomerMood.BAD ? ANIMATOR_IS_UGLY_STR : ANIMATOR_IS_FUN_STR;
                _animator.SetBool(paramName, true);
            }
        }

        /// <summary>
        /// Adds time and carries any overflow into higher moods, each measured by its own mood
        /// time. Example with mood times of 8: 4 left plus 10 gives 14, so the mood rises and 6 is
        /// carried over. At PERFECT the time is clamped to full and the loop stops.
        /// </summary>
        public void IncreaseMoodTime(float time)
        {
            float nextMoodTime = _levelController.GetMoodTime(CurrentMood, IsVip);

            float newTimeVal = MoodTimeLeft + time;
            while (newTimeVal > nextMoodTime)
            {
                if (CurrentMood != CustomerMood.PERFECT)
                {
                    newTimeVal -= nextMoodTime;
                    SetMood(GameSettings.GetNextMood(CurrentMood), false);
                    // The time of the mood reached, which the rest is measured against.
                    nextMoodTime = _levelController.GetMoodTime(CurrentMood, IsVip);
                }
                else
                {
                    newTimeVal = nextMoodTime;
                    break;
                }
            }

            MoodTimeLeft = newTimeVal;
            if (OnMoodTimeChange != null)
                OnMoodTimeChange(MoodTimeLeft / nextMoodTime);
        }

        /// <summary>
        /// Subtracts time scaled by the chair multiplier. On reaching zero the mood drops one step
        /// and the timer refills in full, so any leftover below zero is discarded. Reaching zero
        /// while BAD makes the visitor leave.
        /// </summary>
        public void DecreaseMoodTime(float time)
        {
            // Example: 3 left, a drain of 1 on a 0.5 chair gives 2.5, reported as 0.25 of a base
            // time of 10.
            MoodTimeLeft -= time * _moodDecreaseCoeff;
            if (MoodTimeLeft <= 0)
            {
                if (CurrentMood != CustomerMood.BAD)
                {
                    SetMood(GameSettings.GetPrevMood(CurrentMood), true);
                }
                else
                {
                    _fsm.ChangeState(States.Leaving);
                }
            }
            else
            {
                if (OnMoodTimeChange != null)
                    OnMoodTimeChange(MoodTimeLeft / _baseMoodTime);
            }
        }

        private CustomerMood GetRandomMood(CustomerMood minMood, CustomerMood maxMood)
        {
            int minVal = (int)minMood;
            int maxVal = (int)maxMood;
            // Equal or reversed bounds collapse to the minimum.
            if (minVal >= maxVal)
                return (CustomerMood)minVal;
            // The int overload of Random.Range excludes its maximum, hence +1. Example: bounds 1
            // and 3 call Range(1, 4) and give 1, 2 or 3.
            return (CustomerMood)Random.Range(minVal, maxVal + 1);
        }

        public void StartMoodDecrease()
        {
            // Stopping first keeps at most one drain coroutine per visitor. When the controller
            // disables decreasing, the drain simply stays stopped.
            StopMoodDecrease();
            if(_levelController.IsMoodDecreasingEnabled)
            {
                _moodDecreaseCoroutine = MoodDecreasingCoroutine();
                StartCoroutine(_moodDecreaseCoroutine);
            }
            
        }

        public void StopMoodDecrease()
        {
            if (_moodDecreaseCoroutine != null)
                StopCoroutine(_moodDecreaseCoroutine);
        }

        private IEnumerator MoodDecreasingCoroutine()
        {
            while (true)
            {
                // Drains by frame time, so one mood second equals one real second times
                // _moodDecreaseCoeff.
                DecreaseMoodTime(Time.deltaTime);
                yield return null;
            }
        }

        /// <summary>
        /// Bonus visitors score one station's worth, others score per station passed. Example: 10
        /// per station, 3 stations, GOOD coefficient 0.5, VIP gives 30 × 1.5 × 2 = 90. BAD adds
        /// nothing, so its multiplier is 1.
        /// </summary>
        public int CalculateScore(bool isBonus)
        {
            int baseScore = isBonus ? GameSettings.GameConfig.ScoresPerStation : GameSettings.GameConfig.ScoresPerStation * StationsPassed;
            float additionalActionScore = 1f;
            switch (CurrentMood)
            {
                case CustomerMood.PERFECT:
                    additionalActionScore += Config.PerfectScoreCoefficient;
                    break;
                case CustomerMood.GOOD:
                    additionalActionScore += Config.GoodScoreCoefficient;
                    break;
                case CustomerMood.MEDIUM:
                    additionalActionScore += Config.MediumScoreCoefficient;
                    break;
            }
            if (IsVip)
                additionalActionScore *= 2;
            // Rounds down. Example: a base of 30 times 1.25 gives 37.5, scored as 37.
            return Mathf.FloorToInt(baseScore * additionalActionScore);
        }

        private void OnDestroy()
        {
            OnMoodTimeChange = null;
            OnMoodChange = null;
            OnChairWait = null;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A sitting visitor with no known wish queues a player action: walk to the stand
            // position, then run Sit_FiguringOutWish. The lambda re-evaluates the same condition
            // when it is called, not when the action is queued.
            if (_wishManager.CurrentWishType == WishType.UNKNOWN && CurrentState == States.Sit)
            {
                _levelController.Player.AddToQueue(this, _playerStandPosition.position, Sit_FiguringOutWish, () =>
                {
                    return _wishManager.CurrentWishType == WishType.UNKNOWN && CurrentState == States.Sit;
                },
                transform.position);
            }
            else
            {
                IncreaseBonusSpeed();
            }
        }

        public override void UpdateServiceTime(float time)
        {
            _customerTimer.SetValue(time);
        }

        public override void SetService(bool service, bool isTablePoint = false)
        {
            base.SetService(service, isTablePoint);
            // The service timer is shown exactly while service is on.
            _customerTimer.Toggle(service);
        }

        #region Await state
        private void Await_Enter()
        {
            Debug.Log("Await state begin");
            // Await follows a finished station with another station wish. The visitor can now be
            // dragged to its next station.
            _isDraggable = true;
        }

        private void Await_Exit()
        {
            _isDraggable = false;
            // Leaving Await marks a swap, as OnDrop and Service_Exit do.
            _levelController.MarkSwapCharacters();
            if (_moodAnimationCoroutine != null)
            {
                StopCoroutine(_moodAnimationCoroutine);
                _animator.SetBool(ANIMATOR_FORCE_IDLE_STR, true);
            }
        }
        #endregion Await state

        private void Entrance_Enter()
        {
            Debug.Log("Entrance state begin");

            // The body runs only on a standard level; on other levels only the event fires.
            StandardLevelController standardLevelController = _levelController as StandardLevelController;
            if (OnCustomerEnter != null)
                OnCustomerEnter(this);

            if (standardLevelController != null)
            {
                CurrentLevelPoint = standardLevelController.GetFreeChair();
                // The sorting order is one above the grid node at the entrance, so the visitor
                // draws over that tile.
                _spriteRenderer.sortingOrder = GridBase.Instance.GetNodeFromVector(_levelController.EnterPoint.position).OrderInLayer + 1;
                // A free chair is reserved before walking. The visitor first walks straight to the
                // entrance, then lets the next visitor in, then paths to the chair and sits.
                if (CurrentLevelPoint != null)
                {
                    CurrentLevelPoint.SetCustomer(this, false);
                    DirectWalkToPoint(_levelController.EnterPoint.position, () =>
                    {
                        standardLevelController.TryGetNextCustomer(false);
                        WalkToPoint(CurrentLevelPoint.LevelObject.StandPosition.position, () =>
                        {
                            _fsm.ChangeState(States.Sit);
                        });
                    });

                }
                else
                {
                    // With no chair, the visitor stops at the entrance and waits in WaitingChair.
                    DirectWalkToPoint(_levelController.EnterPoint.position, () =>
                    {
                        _fsm.ChangeState(States.WaitingChair);
                        WwiseAudioControlService.Instance.TriggerEvent("Play_WaitSit");
                    });
                }
                WwiseAudioControlService.Instance.TriggerEvent("Play_Guest");
            }
        }

        private void Entrance_Update()
        {
            UpdateWalkAnimator();
        }

        private void Entrance_Exit()
        {
            // The mood starts draining as the visitor leaves Entrance, whether it sits or waits
            // for a chair.
            StartMoodDecrease();
        }

        private void BonusEntrance_Enter()
        {
            Debug.Log("BonusEntrance state begin");

            BonusLevelController bonusLevelController = _levelController as BonusLevelController;

            if (bonusLevelController != null)
            {
                // The bonus point is reserved before the walk and set again on arrival, and then
                // the visitor joins its queue.
                CurrentLevelPoint = bonusLevelController.BonusPoint;
                bonusLevelController.BonusPoint.SetCustomer(this, false);

                InitialWalk(_levelController.EnterPoint.position, CurrentLevelPoint.LevelObject.StandPosition.position, () =>
                {
                    bonusLevelController.BonusPoint.SetCustomer(this, false);
                    _fsm.ChangeState(States.Queue);
                });
                WwiseAudioControlService.Instance.TriggerEvent("Play_Guest");
            }
        }

        private void BonusEntrance_Update()
        {
            UpdateWalkAnimator();
        }

        #region Leaving state
        private void Leaving_Enter()
        {
            Debug.Log("Levaing state enter");
            // The wish bubble switches to LEAVE, and the mood no longer drains.
            _wishManager.SetWishType(WishType.LEAVE);
            _wishManager.ShowCurrentWish();
            StopMoodDecrease();
            // Two legs: a path walk back to the entrance, then OnLeaving walks straight to the
            // exit.
            WalkToPoint(_levelController.EnterPoint.position, OnLeaving);

            if (_moodAnimationCoroutine != null)
            {
                StopCoroutine(_moodAnimationCoroutine);
                _animator.SetBool(ANIMATOR_FORCE_IDLE_STR, true);
            }

            StandardLevelController tableLevelController = _levelController as StandardLevelController;
            
            // Standard levels free the table slot and the current point. The handler is also
            // removed here in case the visitor was waiting in AwaitTableService.
            if (tableLevelController != null)
            {
                _customerTimer.Toggle(false);
                tableLevelController.TablePoint.OnCustomerLeave(this);
                if (CurrentLevelPoint != null)
                {
                    CurrentLevelPoint.CustomerLeaving();
                    CurrentLevelPoint = null;
                }
                tableLevelController.TablePoint.OnQueueChange -= OnTableAwaitEnds;
            }
            else
            {
                BonusLevelController bonusLevelController = _levelController as BonusLevelController;
                if(bonusLevelController != null)
                {
                    // On bonus levels the UI stays visible with its wish hidden while leaving.
                    _customerUI.Toggle(true);
                    _customerUI.HideWish();
                    _customerTimer.Toggle(false);
                    bonusLevelController.BonusPoint.OnCustomerLeave(this);
                }
            }
        }

        private void Leaving_Update()
        {
            UpdateWalkAnimator();
        }

        private void OnLeaving()
        {
            // On reaching the exit the controller is notified and the object destroyed, ending all
            // of this visitor's coroutines.
            DirectWalkToPoint(_levelController.ExitPoint.position, () =>
            {
                _levelController.OnCustomerLeave(this);
                Destroy(gameObject);
            });
        }
        #endregion Leaving state

        private void Queue_Enter()
        {
            Debug.Log("Queue state begin");

            // Clears the walk blend and speed so the visitor stands idle in line.
            _animator.SetFloat(ANIMATOR_MOVING_VECTOR_STR, 0f);
            _animator.speed = 1f;
            _customerUI.HideWish();


            // The cast is chosen by the bonus flag from Init, not by testing the controller's
            // type.
            if (!_isBonusLevel)
            {
                StandardLevelController tableLevelController = _levelController as StandardLevelController;
                tableLevelController.TablePoint.SetCustomer(this, false);
            }
            else
            {
                BonusLevelController bonusLevelController = _levelController as BonusLevelController;
                bonusLevelController.BonusPoint.SetCustomer(this, false);
            }
        }

        public void MoveInQueue(Vector2 nextStandPosition)
        {
            // Walking only while stepping forward, then back to Queue on arrival.
            _fsm.ChangeState(States.Walking);
            DirectWalkToPoint(nextStandPosition, () => {
                _fsm.ChangeState(States.Queue);
            });
        }

        public void OnTableEndService()
        {
            _customerUI.Toggle(true);
            // The next wish is set before Leaving, whose Enter then replaces it with LEAVE.
            _wishManager.SetNextWish();
            _fsm.ChangeState(States.Leaving);
        }

        public void OnBonusEndService(CompleteStates completeState)
        {
            switch (completeState)
            {
                case CompleteStates.BAD:
                    // On bonus levels a bad result costs twice the standard waiting time and a
                    // good one adds it once; VIP times are not used.
                    DecreaseMoodTime(GameSettings.GameConfig.BaseWaitingTime * 2);
                    break;
                case CompleteStates.GOOD:
                    IncreaseMoodTime(GameSettings.GameConfig.BaseWaitingTime);
                    break;
            }
            _customerUI.Toggle(true);
            _wishManager.SetNextWish();
            _customerUI.HideWish();
            _fsm.ChangeState(States.Leaving);
        }

        public void OnStartService()
        {
            _fsm.ChangeState(States.Service);
        }

        private void Service_Enter()
        {
            // Mood drain and mood gestures pause for the whole service and resume in Service_Exit.
            _animator.SetBool(ANIMATOR_IS_DISCUSS_STR, true);
            _customerUI.Toggle(true);
            _customerUI.HideWish();
            StopMoodDecrease();
            if (_moodAnimationCoroutine != null)
            {
                StopCoroutine(_moodAnimationCoroutine);
                _animator.SetBool(ANIMATOR_FORCE_IDLE_STR, true);
            }
        }

        private void Service_Exit()
        {
            _animator.SetBool(ANIMATOR_IS_DISCUSS_STR, false);
            _customerUI.Toggle(true);
            // Resuming the drain and marking a swap happen on every way out of Service.
            StartMoodDecrease();
            _levelController.MarkSwapCharacters();
        }

        public void OnEndService(CompleteStates completeState, bool isCombo)
        {
            switch (completeState)
            {
                case CompleteStates.BAD:
                    // Example with a waiting time of 5: GOOD adds 5, and GOOD with a combo adds 10
                    // in two steps, each able to raise the mood.
                    DecreaseMoodTime(IsVip
                        ? GameSettings.GameConfig.BaseWaitingTimeVIP
                        : GameSettings.GameConfig.BaseWaitingTime);
                    break;
                case CompleteStates.GOOD:
                    IncreaseMoodTime(IsVip
                        ? GameSettings.GameConfig.BaseWaitingTimeVIP
                        : GameSettings.GameConfig.BaseWaitingTime);
                    break;
            }
            // A bad result that used up the last mood has already sent the customer away.
            if (_fsm.State == States.Leaving)
                return;
            if (isCombo)
                IncreaseMoodTime(IsVip 
                    ? GameSettings.GameConfig.BaseWaitingTimeVIP 
                    : GameSettings.GameConfig.BaseWaitingTime);

            // Counted only when the visitor stays, so a visitor sent away by the BAD result above
            // scores no station for it.
            StationsPassed++;
            WishType nextWish = _wishManager.SetNextWish();
            // The next wish decides the path. STATION waits to be dragged on, MONEY heads to the
            // table, and anything else leaves.
            switch (nextWish)
            {
                case WishType.STATION:
                    _fsm.ChangeState(States.Await);
                    break;
                case WishType.MONEY:
                    if (OnEndAllServices != null)
                        OnEndAllServices(this);

                    StartCoroutine(GoingToTableCoroutine());
                    
                    break;
                default:
                    _fsm.ChangeState(States.Leaving);
                    break;
            }
            _wishManager.ShowCurrentWish();
        }

        private IEnumerator GoingToTableCoroutine()
        {
            StandardLevelController standardLevelController = _levelController as StandardLevelController;
            if (standardLevelController != null)
            {
                // A free table slot is claimed before walking. The station is released at once,
                // while CurrentLevelPoint is cleared only after a 0.1 s wait.
                if (standardLevelController.TablePoint.IsAvailable)
                {
                    standardLevelController.TablePoint.AddAssignedCustomer();
                    _fsm.ChangeState(States.Walking);
                    if (CurrentLevelPoint != null)
                        CurrentLevelPoint.SetCustomer(null, false);


                    yield return new WaitForSeconds(0.1f);
                    CurrentLevelPoint = null;

                    WalkToPoint(standardLevelController.TablePoint.LevelObject.StandPosition.position, () => {
                        _fsm.ChangeState(States.Queue);
                    });

                    yield break;
                }

                // With no free slot, the visitor waits in AwaitTableService until the table's
                // queue changes and OnTableAwaitEnds finds room.
                standardLevelController.TablePoint.OnQueueChange += OnTableAwaitEnds;
                _fsm.ChangeState(States.AwaitTableService);
            }

        }

        private void OnTableAwaitEnds(Vector2 position)
        {
            StandardLevelController standardLevelController = _levelController as StandardLevelController;
            if (standardLevelController != null)
            {
                // Called on every queue change. The handler is removed before restarting the walk,
                // so one free slot starts at most one walk for this visitor.
                if (standardLevelController.TablePoint.IsAvailable)
                {
                    standardLevelController.TablePoint.OnQueueChange -= OnTableAwaitEnds;
                    StartCoroutine(GoingToTableCoroutine());
                }
            }
        }

        #region Sit state
        private void Sit_Enter()
        {
            Debug.Log("Sit state begin");
            // The final step to the stand position is a straight walk. Sitting, the wish bubble
            // and dragging begin only once it arrives.
            _isCorrectingPoint = true;
            DirectWalkToPoint(CurrentLevelPoint.LevelObject.StandPosition.position, Sit_UpdateAfterSitting);
        }

        private void Sit_UpdateAfterSitting()
        {
            _animator.speed = 1f;
            _animator.SetBool(ANIMATOR_IS_SIT_STR, true);
            _animator.SetFloat(ANIMATOR_MOVING_VECTOR_STR, 0f);
            _isCorrectingPoint = false;
            _wishManager.ShowCurrentWish();
            _isDraggable = true;

            // The cast gives null for a point that is not a chair, and SitOnChair then does
            // nothing.
            SitOnChair(CurrentLevelPoint as IChairPoint);

        }

        private void Sit_Update()
        {
            // Only the correcting walk drives the walk animator; once seated, Update does nothing.
            if (_isCorrectingPoint)
                Walking_Update();
        }

        private void Sit_Exit()
        {
            // Every way out of Sit undoes the seat: drain rate, pose, dragging, wish bubble and
            // the point's binding.
            _moodDecreaseCoeff = 1f;
            _animator.SetBool(ANIMATOR_IS_SIT_STR, false);
            _isDraggable = false;
            _customerUI.HideWish();
            if (CurrentLevelPoint != null)
                CurrentLevelPoint.SetCustomer(null, false);
            if (_moodAnimationCoroutine != null)
            {
                StopCoroutine(_moodAnimationCoroutine);
                _animator.SetBool(ANIMATOR_FORCE_IDLE_STR, true);
            }

            StandardLevelController standardLevelController = _levelController as StandardLevelController;
            if (standardLevelController != null)
            {
                // A freed seat lets the controller bring in the next visitor.
                standardLevelController.TryGetNextCustomer(true);
            }
        }
        #endregion Sit state

        private void Sit_FiguringOutWish()
        {
            // Runs after the player's walk, so the condition is checked again. Restarting the
            // coroutine keeps only one timer per visitor.
            if(CurrentState == States.Sit && _wishManager.CurrentWishType == WishType.UNKNOWN)
            {
                if (_figuringOutCoroutine != null)
                    StopCoroutine(_figuringOutCoroutine);
                _figuringOutCoroutine = FiguringOutCoroutine();
                StartCoroutine(_figuringOutCoroutine);
            }
        }

        private IEnumerator FiguringOutCoroutine()
        {
            // Both service coefficients shorten the time by multiplying by (1 − c). Example: base 2,
            // player 0.2, visitor 0.5 gives 2 × 0.8 × 0.5 = 0.8 s.
            float timeToFiguringOut = GameSettings.GameConfig.BaseFigureOutWishTime * (1f - _levelController.Player.Stats.ServiceCoefficient) * (1f - Stats.ServiceCoefficient);
            // If either coefficient is 1 the time is 0, the loop is skipped and the wish appears
            // at once.
            float currentTime = 0f;
            StopMoodDecrease();
            // During this time the drain is paused, the player is marked busy and the timer shows
            // the fraction left, from 1 down to 0.
            _levelController.Player.SetService(true);
            _customerTimer.Toggle(true);
            while (currentTime < timeToFiguringOut)
            {
                currentTime += Time.deltaTime;
                UpdateServiceTime(1 - currentTime / timeToFiguringOut);
                yield return null;
            }

            _customerTimer.Toggle(false);
            StartMoodDecrease();
            _levelController.Player.SetService(false);
           
            _wishManager.SetNextWish();
            _wishManager.ShowCurrentWish();

        }

        #region WaitingChair state
        private void WaitingChair_Enter()
        {
            StandardLevelController standardLevelController = _levelController as StandardLevelController;
            
            if (standardLevelController != null)
            {
                // Freed chair while thinking
                if (standardLevelController.GetFreeChair() != null)
                {
                    _fsm.ChangeState(States.Entrance);
                    return;
                }

                Debug.Log("Waiting chair state begin");
                // The visitor now waits for a chair-free event or for WaitBeforeLeave to run out,
                // whichever comes first.
                standardLevelController.OnChairFree += OnChairFree;
                if (_waitingChairCoroutine != null)
                    StopCoroutine(_waitingChairCoroutine);

                _wishManager.SetWishType(WishType.CHAIR);
                _wishManager.ShowCurrentWish();
                _animator.SetFloat(ANIMATOR_MOVING_VECTOR_STR, 0f);
                
                _waitingChairCoroutine = WaitBeforeLeave();
                StartCoroutine(_waitingChairCoroutine);

            }
        }

        private void WaitingChair_Exit()
        {
            if (_waitingChairCoroutine != null)
                StopCoroutine(_waitingChairCoroutine);

            // Any exit, including the early return to Entrance above, sets the wish back to
            // STATION and removes the chair handler. In C#, removing a handler that was never
            // added does nothing.
            _wishManager.SetWishType(WishType.STATION);
            _wishManager.ShowCurrentWish();
            StandardLevelController standardLevelController = _levelController as StandardLevelController;
            if (standardLevelController != null)
                standardLevelController.OnChairFree -= OnChairFree;
        }

        private IEnumerator WaitBeforeLeave()
        {
            // Example: a wait of 10 with a player mood coefficient of 0.5 gives 10 / 0.5 = 20
            // seconds.
            float timeLeft = GameSettings.GameConfig.WaitTimeBeforeLeave / (1f - _levelController.Player.Stats.MoodCoefficient);
            float timeAll = timeLeft;

            // Each waiter is counted once on start, and counted as leaving only if the time runs
            // out.
            _levelController.StatisticManager.AddAwaitersCount();
            while (timeLeft > 0f)
            {
                timeLeft -= Time.deltaTime;
                if (OnChairWait != null)
                    OnChairWait(timeLeft / timeAll);
                yield return null;
            }

            // Running out lets the controller try the next visitor and sends this one away. A
            // freed chair stops the coroutine before this line.
            _levelController.StatisticManager.AddLeaveCount();

            StandardLevelController standardLevelController = _levelController as StandardLevelController;
            if (standardLevelController != null)
                standardLevelController.TryGetNextCustomer(false);

            _fsm.ChangeState(States.Leaving);
        }
        #endregion WaitingChair state
    }
}
