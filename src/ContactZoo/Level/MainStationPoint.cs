/*
 * Drives a service station: it spawns the station object from a config, tracks a customer and a
 * player or helper, and runs timed service with an optional minigame and a same-gender combo
 * counter. A click sends the player here through the player's movement queue, or, during a
 * service, shortens the timer. Customers arrive through SetCustomer or by drag and drop, which can
 * swap them with the current occupant. When a customer wishing this station and a player are both
 * present, StartService either opens the minigame panel, whose end calls PerformService, or serves
 * at once. ServiceCoroutine then counts down and hands the result to the customer.
 */
using System;
using System.Collections;
using ContactZoo.Characters;
using ContactZoo.Configs;
using ContactZoo.Controllers;
using ContactZoo.Minigames;
using ContactZoo.Saving;
using ContactZoo.UI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ContactZoo.Level
{
    public class MainStationPoint : MonoBehaviour, IStationPoint, IPointerClickHandler, IDropHandler
    {
        /// <summary>
        /// This flag only steers which random station Init picks when no config is assigned;
        /// HasMinigame exposes it.
        /// </summary>
        [SerializeField] protected bool _hasMinigame;
        [SerializeField] protected bool _isHelperCanStay;
        [SerializeField] protected StationConfig _stationConfig;
        [SerializeField] protected int _stationIndex;
        /// <summary>
        /// This value is passed to the additional station position during Init.
        /// </summary>
        [SerializeField] private bool _forceAdditionalPoint;

        protected IStationObject _stationObject;

        private ICharacter _customer;

        protected IMinigamePanel _minigamePanel;

        /// <summary>
        /// Together these track the combo, meaning how many customers of the same gender in a row
        /// this station has taken.
        /// </summary>
        private CustomerGender _lastGender;
        private int _comboLine;

        public event OnMinigameHandler OnMinigameOpen;
        public event OnServiceEndHandler OnServiceEnd;
        public event OnPlayerSet OnPlayerSet;

        /// <summary>
        /// The ID comes from the config and serves as the save key for this station's upgrade flag.
        /// </summary>
        public virtual string ObjectID => _stationConfig != null ? _stationConfig.ID : null;

        public bool IsAvailable { get; protected set; }

        public IStationConfig StationConfig => _stationConfig;

        public IStationObject StationObject => _stationObject;

        public ILevelObject LevelObject => _stationObject;

        public ICharacter Player { get; private set; }
        public IHelper Helper { get; protected set; }

        public Transform Transform => transform;

        public virtual int StationIndex
        {
            get
            {
                return _stationIndex;
            }
        }

        public LevelObjectState CurrentState { get; protected set; }

        public int UpgradePrice
        {
            get
            {
                // FOR_ADD asks for the buy price and every other state for the upgrade price;
                // without a config the result is 0.
                if (CurrentState == LevelObjectState.FOR_ADD)
                {
                    if (_stationConfig != null)
                    {
                        return _stationConfig.BuyPrice;
                    }
                }
                else
                {
                    if (_stationConfig != null)
                    {
                        return _stationConfig.UpgradePrice;
                    }
                }
                return 0;
            }
        }

        public event OnPointSetEvent OnCustomerSet;

        public event OnComboHandler OnCombo;
        private bool IsUpgraded => CurrentState == LevelObjectState.ACTIVE_UPGRADED;
        public bool HasMinigame => _hasMinigame;
        private IEnumerator _serviceCoroutine;

        protected StandardLevelController _levelController;
        protected ILevelConfig _config;
        /// <summary>
        /// A helper may stay only when the flag is set and the station has no minigame panel;
        /// without a config the flag alone decides.
        /// </summary>
        public bool IsHelperCanStay
        {
            get
            {
                if (StationConfig != null)
                {
                    return _isHelperCanStay && StationConfig.MinigamePanel == null;
                }
                else
                {
                    return _isHelperCanStay;
                }
            }
        }

        protected void Awake()
        {
            // The station starts OFF until Init sets a real state, and LevelStartInit disables a
            // point still left OFF.
            CurrentState = LevelObjectState.OFF;
        }

        public virtual void Init(ILevelController controller)
        {
            _levelController = controller as StandardLevelController;
            _config = controller.Config;
            // A random station is chosen only when none is serialized; it is stored in
            // _stationConfig, so a later Init reuses it.
            if (_stationConfig == null)
            {
                _stationConfig = _levelController.GetRandomStation(_hasMinigame) as StationConfig;
            }
            _stationObject = Instantiate(_stationConfig.StationObject as StationObject);
            // Only a saved true gives ACTIVE_UPGRADED; a missing or false entry gives ACTIVE, so
            // Init never leaves the station in FOR_ADD.
            if (SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.StationSaves.ContainsKey(ObjectID) && SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.StationSaves[ObjectID])
            {
                CurrentState = LevelObjectState.ACTIVE_UPGRADED;
            }
            else
            {
                CurrentState = LevelObjectState.ACTIVE;
            }
            _stationObject.SetParent(transform);
            _stationObject.Init(CurrentState);
            // The additional stand position is set up unless the level config disables additional
            // stations.
            if (_config.UseAdditionalStations != AdditionalStationsUsingTypes.DISABLE)
            {
                _stationObject.AdditionalStationPosition.InitByParent(this, _config, _levelController, _forceAdditionalPoint);
            }
            // The station UI stays hidden until LevelStartInit turns it on.
            _stationObject.ToggleUI(false);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Debug.Log("Go to point");
            if(Singleton<BaseLevelController>.Instance.CanPlayerGo(this))
            {
                // The player is sent here only if the point has no player or helper, a player
                // exists, and the object has a player stand position.
                if(Player == null && Helper == null && Singleton<BaseLevelController>.Instance.Player != null 
                    && LevelObject != null && LevelObject.PlayerStandPosition != null)
                {
                    // AddPlayerToSlot lets the queue seat the player through SetToLevelPoint, and
                    // IsPlayerCanGo repeats the entry test so the queue can check it again after
                    // this click.
                    System.Action AddPlayerToSlot = new System.Action(() =>
                    {
                        Singleton<BaseLevelController>.Instance.Player.SetToLevelPoint(this);
                    });
                    System.Func<bool> IsPlayerCanGo = new System.Func<bool>(() =>
                    {
                        return Player == null && Helper == null && Singleton<BaseLevelController>.Instance.Player != null
                            && LevelObject != null && LevelObject.PlayerStandPosition != null;
                    });
                    Singleton<BaseLevelController>.Instance.Player.AddToQueue(this, LevelObject.PlayerStandPosition.position,
                        AddPlayerToSlot, IsPlayerCanGo, transform.position);
                    if (OnPlayerSet != null)
                    {
                        OnPlayerSet();
                    }
                    // Returning here stops the same click from also shortening a running service.
                    return;
                }
            }
            // A click during a service takes ServiceSecondsPerClick off the remaining time.
            if(_timeLeft > 0.0f)
            {
                _timeLeft -= GameSettings.GameConfig.ServiceSecondsPerClick;
            }
        }

        public void LevelStartInit()
        {
            if(CurrentState == LevelObjectState.OFF || CurrentState ==LevelObjectState.OFF)
            {
                if(LevelObject != null)
                    LevelObject.Disable();
            }
            else
            {
                if (LevelObject != null)
                {
                    _stationObject.ToggleUI(true);
                    _stationObject.StationUI.HideCombo();
                    LevelObject.SetLayerOrder();
                }
            }
            // Each level start resets the combo.
            _comboLine = 0;
        }

        public virtual void Upgrade()
        {
            switch (CurrentState)
            {
                case LevelObjectState.FOR_ADD:
                    LevelObject.Init(LevelObjectState.ACTIVE);
                    CurrentState = LevelObjectState.ACTIVE;
                    break;
                case LevelObjectState.ACTIVE:
                    LevelObject.Init(LevelObjectState.ACTIVE_UPGRADED);
                    CurrentState = LevelObjectState.ACTIVE_UPGRADED;
                    break;
                default:
                    break;
            }
            // Saving runs after every call, but AddToSave writes only for ACTIVE and
            // ACTIVE_UPGRADED.
            AddToSave();
        }

        public void CustomerLeaving()
        {
            // Frees the point and lowers the combo by one, never below zero.
            SetCustomer(null);
            if (_comboLine > 0)
            {
                _comboLine--;
            }
        }

        protected void AddToSave()
        {
            // The saved bool under ObjectID is false for ACTIVE and true for ACTIVE_UPGRADED; Init
            // treats only true as upgraded.
            if (SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.StationSaves.ContainsKey(ObjectID))
            {
                switch (CurrentState)
                {
                    case LevelObjectState.ACTIVE:
                        SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.StationSaves[ObjectID] = false;
                        break;
                    case LevelObjectState.ACTIVE_UPGRADED:
                        SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.StationSaves[ObjectID] = true;
                        break;
                }
            }
            else
            {
                switch (CurrentState)
                {
                    case LevelObjectState.ACTIVE:
                        SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.StationSaves.Add(ObjectID, false);
                        break;
                    case LevelObjectState.ACTIVE_UPGRADED:
                        SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.StationSaves.Add(ObjectID, true);
                        break;
                }
            }
        }

        protected void OnDrawGizmos()
        {
        }

        protected void OnDrawGizmosSelected()
        {
        }

        public virtual void SetHelper(IHelper helper)
        {
            Helper = helper;
            // The helper is copied to the additional station position when one exists.
            if(_stationObject.AdditionalStationPosition != null)
            {
                _stationObject.AdditionalStationPosition.SetHelper(helper);
            }
        }

        public bool SetPlayer(ICharacter player)
        {
            // The point is taken when no player holds it and either no helper is here or the
            // helper is the same character; null always clears it.
            if ((Player == null && (Helper == null || Helper == player)) || player == null)
            {
                // The character's previous point is released first, so it holds only one point at
                // a time.
                if (player != null && player.CurrentPoint != null)
                {
                    player.CurrentPoint.SetPlayer(null);
                }
                Player = player;
                // Service is tried only when a player arrives, not when one is cleared.
                if (player != null)
                {
                    StartService();
                }
                return true;
            }
            return false;
        }

        public ICharacter Customer { get => _customer; private set
            {
                _customer = value;
                // Only a non-null customer is announced.
                if (OnCustomerSet != null && _customer != null)
                {
                    OnCustomerSet(this, _customer);
                }
            }
        }

        public bool SetCustomer(ICharacter customer, bool isForced = false)
        {
            // Null or isForced empties the point first; a null call then returns false even though
            // the point was cleared.
            if (customer == null || isForced)
            {
                Customer = null;
            }
            // An occupied point refuses a new customer unless isForced emptied it above.
            if (Customer == null && customer != null)
            {
                Customer = customer;
                CustomerController customerController = Customer as CustomerController;
                // Throws here for a non-CustomerController, because customerController is used
                // before the null checks below.
                customerController.UI.HideWish();
                // The combo grows only while it sits between 1 and MaxCombo − 1 and the gender
                // matches the last customer; otherwise it restarts at 1 with the new gender. For
                // successive same-gender calls with MaxCombo 3 it goes 1, 2, 3, then back to 1.
                if (_comboLine > 0 && _comboLine < GameSettings.GameConfig.MaxCombo &&
                    customerController != null && _lastGender == customerController.Config.Gender)
                {
                    _comboLine++;
                }
                else
                {
                    if(customerController != null)
                    {
                        _lastGender = customerController.Config.Gender;
                    }
                    _comboLine = 1;
                }
                SetCombo(_comboLine, _lastGender);
                return true;
            }
            return false;
        }

        private void SetCombo(int value, CustomerGender gender)
        {
            _comboLine = value;
            _stationObject.StationUI.SetCombo(value, gender);
        }

        public void OnDrop(PointerEventData eventData)
        {
            CustomerController old = Customer as CustomerController;
            // Acts only while a customer is being dragged, and only if that customer wishes this
            // station.
            if (_levelController.DraggingCustomer != null)
            {
                IStationPoint currentStationPoint = _levelController.DraggingCustomer.CurrentLevelPoint as IStationPoint;
                IStationConfig currentStation = null;
                if (currentStationPoint != null)
                {
                    currentStation = currentStationPoint.StationConfig;
                }
                
                if (_levelController.DraggingCustomer != null && _levelController.DraggingCustomer.CurrentStationWish == StationConfig)
                {
                    // The drop is accepted when the point is empty, its occupant has no level
                    // point, or the occupant wishes the dragged customer's current station and is
                    // not being served.
                    if (old == null || old.CurrentLevelPoint == null ||
                        (currentStation != null && 
                        old.CurrentStationWish == currentStation && 
                            old.CurrentState != CustomerController.States.Service))
                    {
                        // In a swap, both customers leave their points and each is forced into the
                        // other's station. The displaced customer is then sent to its new station
                        // at once.
                        if (currentStation != null && old != null && old.CurrentStationWish == currentStation)
                        {
                            old.ClearCurrentLevelPoint();
                            _levelController.DraggingCustomer.ClearCurrentLevelPoint();
                            currentStationPoint.SetCustomer(old, true);
                            SetCustomer(_levelController.DraggingCustomer, true);
                            currentStationPoint.SendCustomerImmediatly(old);
                        }
                        StartCoroutine(DropCoroutine(_levelController.DraggingCustomer));
                    }
                }
            }
        }

        /// <summary>
        /// Used by another station during a swap to place a customer here.
        /// </summary>
        public void SendCustomerImmediatly(CustomerController customer)
        {
            StartCoroutine(DropCoroutine(customer));
        }

        private IEnumerator DropCoroutine(CustomerController customer)
        {
            customer.OnDrop(this);
            SetCustomer(customer);
            // After 0.1 seconds the customer is snapped to the stand position, its node is
            // updated, and service is tried.
            yield return new WaitForSeconds(0.1f);
            customer.transform.position = StationObject.StandPosition.position;
            customer.OnNodeChange(true);
            StartService();
        }

        private void StartService()
        {
            CustomerController customer = Customer as CustomerController;
            // Service needs a customer here whose wish is this station and a player; with no
            // player but a helper, the helper is sent here instead.
            if (customer != null && Player != null && customer.CurrentStationWish == StationConfig)
            {
                Debug.Log("Servise starts");
                customer.OnStartService();
                // The minigame runs only when a panel exists and the combo is below MaxCombo.
                // Otherwise the service goes straight to PerformService, and a combo at MaxCombo
                // is also counted in statistics and raises OnCombo.
                if (StationConfig.MinigamePanel != null && _comboLine < GameSettings.GameConfig.MaxCombo)
                {
                    // The panel is built once and reused, with a single PerformService handler
                    // attached at creation.
                    if (_minigamePanel == null)
                    {
                        _minigamePanel = Instantiate((StationConfig.MinigamePanel as MinigamePanel));
                        _minigamePanel.RectTransform.SetParent(Singleton<MinigamePanelController>.Instance.RectTransform, false);
                        _minigamePanel.RectTransform.anchoredPosition = Vector2.zero;
                        _minigamePanel.OnGameEnds += PerformService;
                    }
                    // The player is marked busy while the minigame is open.
                    Player.SetService(true);
                    _minigamePanel.Init(IsUpgraded);
                    if (OnMinigameOpen != null)
                    {
                        OnMinigameOpen(_minigamePanel);
                    }
                }
                else
                {
                    if(_comboLine == GameSettings.GameConfig.MaxCombo)
                    {
                        Singleton<BaseLevelController>.Instance.StatisticManager.AddCombo();
                        if(OnCombo != null)
                        {
                            OnCombo(this);
                        }
                    }
                    PerformService();
                }
            }
            else if(Player == null && Helper != null && customer != null && customer.CurrentStationWish == StationConfig)
            {
                Helper.AddWalkPoint(this);
            }
        }

        private void PerformService(CompleteStates state = CompleteStates.MEDIUM)
        {
            // An upgraded station without a minigame serves in half the time. With ServiceTime 8,
            // upgraded and no panel, player coefficient 0.25 and customer 0, the time is 4 × 0.75
            // × 1 = 3 seconds.
            float time = (IsUpgraded && StationConfig.MinigamePanel == null? StationConfig.ServiceTime / 2.0f: StationConfig.ServiceTime) * (1.0f - Player.Stats.ServiceCoefficient) * (1.0f - Customer.Stats.ServiceCoefficient);
            // Stopping the previous coroutine leaves one countdown writing _timeLeft.
            if(_serviceCoroutine != null)
            {
                StopCoroutine(_serviceCoroutine);
            }
            _serviceCoroutine = ServiceCoroutine(time, state);
            StartCoroutine(_serviceCoroutine);
        }

        /// <summary>
        /// Shared with OnPointerClick; it stays above zero only while a countdown runs.
        /// </summary>
        private float _timeLeft;
        private IEnumerator ServiceCoroutine(float time, CompleteStates state)
        {
            _timeLeft = time;
            CustomerController thisCustomer = Customer as CustomerController;
            Player.SetService(true);
            thisCustomer.SetService(true);
            while (_timeLeft > 0.0f)
            {
                // Progress runs upward from 0: with time 3 and 1.5 seconds left it reports 0.5.
                thisCustomer.UpdateServiceTime((1.0f - _timeLeft / time));
                _timeLeft -= Time.deltaTime;
                yield return null;
            }
            // OnServiceEnd fires before the player and customer are released, while Customer still
            // names the served customer.
            if(OnServiceEnd != null)
            {
                OnServiceEnd(this, Customer);
            }
            _timeLeft = 0.0f;
            Player.SetService(false);
            thisCustomer.SetService(false);
            // The combo display shows one above _comboLine, with this customer's gender.
            _stationObject.StationUI.SetCombo(_comboLine + 1, thisCustomer.Config.Gender);
            if (thisCustomer != null)
            {
                // The customer receives the result state and whether the combo stood at MaxCombo.
                thisCustomer.OnEndService(state, _comboLine == GameSettings.GameConfig.MaxCombo);
            }
        }
    }
}
