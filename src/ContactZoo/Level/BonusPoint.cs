/*
 * Runs a queued bonus service point where customers line up on grid nodes, the customer at the
 * head is served once a player is present, and a finished service pays out a score. Init takes the
 * first available station config and its saved upgrade flag, then hooks the bonus object to queue
 * changes. The first SetCustomer call for a customer queues it and reserves a node. A repeat call
 * is treated as its arrival, and only the head of the queue starts service. The minigame panel's
 * end event calls PerformService, whose coroutine counts _timeLeft down while clicks shorten it;
 * OnCustomerLeave moves the queue forward and trims nodes.
 */
using System.Collections;
using System.Collections.Generic;
using ContactZoo.Characters;
using ContactZoo.Configs;
using ContactZoo.Controllers;
using ContactZoo.Minigames;
using ContactZoo.Pathfinding;
using ContactZoo.Saving;
using ContactZoo.Sound;
using ContactZoo.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Timeline;

namespace ContactZoo.Level
{
    public class BonusPoint : MonoBehaviour, IBonusPoint, IPointerClickHandler
    {
        public delegate void OnQueueChangeHandler(Vector2 position);
        public event OnQueueChangeHandler OnQueueChange;

        public event OnScoreChangeHandler OnScoreChange;

        /// <summary>
        /// KEY is only returned as ObjectID; save lookups in Init go by the station config's ID
        /// instead.
        /// </summary>
        private const string KEY = "Bonus";
        private ICharacter _customer;
        [SerializeField]
        private BonusObject _bonusObject;

        /// <summary>
        /// These two lists run in parallel: the customer at index i waits on node i, and node 0 is
        /// the stand position in front of the bonus object.
        /// </summary>
        private readonly List<Node> _queuePoints = new List<Node>();
        private readonly List<ICharacter> _customersQueue = new List<ICharacter>();

        /// <summary>
        /// ObjectID, UpgradePrice and IsAvailable are fixed at "Bonus", 0 and true.
        /// </summary>
        public string ObjectID { get => KEY; }

        public int UpgradePrice { get => 0; }

        public bool IsAvailable { get => true; }

        public ILevelObject LevelObject { get => _bonusObject; }

        public LevelObjectState CurrentState { get; private set; }

        public Transform Transform => transform;

        private IStationConfig _config;

        private IMinigamePanel _minigamePanel;
        private IEnumerator _serviceCoroutine;
        /// <summary>
        /// Remaining service time, above zero only while ServiceCoroutine counts down;
        /// OnPointerClick reads it to know a service is running.
        /// </summary>
        private float _timeLeft;

        public ICharacter Customer
        {
            get
            {
                return _customer;
            }
            private set
            {
                _customer = value;
                // Only a non-null customer is announced, so clearing the customer after a service
                // raises no event.
                if (OnCustomerSet != null && _customer != null)
                {
                    OnCustomerSet(this, _customer);
                }
            }
        }

        public ICharacter Player { get; private set; }

        public event OnPointSetEvent OnCustomerSet;

        public void Init(ILevelController controller)
        {
            // Clearing both lists lets Init run again without leftover queue entries.
            _queuePoints.Clear();
            _customersQueue.Clear();
            // Only the first entry of AvailableStations is used.
            _config = controller.Config.AvailableStations[0];
            string stationID = _config.ID;
            string stationAdditionalID = stationID + "_ADDITIONAL";
            CurrentState = LevelObjectState.ACTIVE;
            // A save under the plain station ID wins, and the "_ADDITIONAL" key is read only when
            // that one is absent. A stored true means upgraded, and with neither key the point
            // stays ACTIVE.
            if (SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.StationSaves.ContainsKey(stationID))
            {
                CurrentState = SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.StationSaves[stationID] ? LevelObjectState.ACTIVE_UPGRADED : LevelObjectState.ACTIVE;
            }
            else if (SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.StationSaves.ContainsKey(stationAdditionalID))
            {
                CurrentState = SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.StationSaves[stationAdditionalID] ? LevelObjectState.ACTIVE_UPGRADED : LevelObjectState.ACTIVE;
            }
            _bonusObject.SetStation(_config.StationObject);
            _bonusObject.Init(CurrentState);
            // Removing before adding keeps a single subscription when Init runs more than once.
            OnQueueChange -= _bonusObject.UpdateCurrentStandPosition;
            OnQueueChange += _bonusObject.UpdateCurrentStandPosition;
        }

        public void LevelStartInit()
        {
            LevelObject.SetLayerOrder();
        }

        public bool SetCustomer(ICharacter customer, bool isForced = false)
        {
            // Only CustomerController instances can queue; anything else returns false.
            if (customer is CustomerController customerController)
            {
                if (!_customersQueue.Contains(customer))
                {
                    _customersQueue.Add(customer);
                    AddQueuePoint();
                    return true;
                }
                else
                {
                    // A customer already in the queue is reporting its arrival, and the call then
                    // returns false.
                    OnCustomerArrive(customerController);
                }
            }
            return false;
        }

        public void OnCustomerArrive(CustomerController customer)
        {
            int index = _customersQueue.IndexOf(customer);
            // Only the head of the queue is served; customers further back, or not queued at all
            // (index -1), are ignored here.
            if (index == 0)
            {
                Customer = customer;
                StartService();
            }
        }

        public void CustomerLeaving()
        {

        }

        public bool SetPlayer(ICharacter player)
        {
            // A player is taken only into an empty slot, and null clears the slot; StartService
            // does nothing while Player is null.
            if (Player == null || player == null)
            {
                Player = player;
                StartService();
                return true;
            }
            return false;
        }

        public void Upgrade()
        {
            
        }

        private void StartService()
        {
            // Both a customer at the head and a player must be present, so whichever arrives
            // second starts the service.
            if (Customer is CustomerController customer && Player != null)
            {
                Debug.Log("Servise starts");
                customer.OnStartService();
                if (_config.MinigamePanel != null)
                {
                    // The panel is created once and reused, and subscribing only at creation keeps
                    // a single PerformService handler.
                    if (_minigamePanel == null)
                    {
                        _minigamePanel = Instantiate((_config.MinigamePanel as MinigamePanel));
                        _minigamePanel.RectTransform.SetParent(Singleton<MinigamePanelController>.Instance.RectTransform, false);
                        _minigamePanel.RectTransform.anchoredPosition = Vector2.zero;
                        _minigamePanel.OnGameEnds += PerformService;
                    }
                    // PerformService is reached only through OnGameEnds, so the service countdown
                    // begins after the minigame ends.
                    _minigamePanel.Init(CurrentState == LevelObjectState.ACTIVE_UPGRADED);
                }
            }
        }

        private void PerformService(CompleteStates state = CompleteStates.MEDIUM)
        {
            // Each coefficient cuts the time by a fraction: ServiceTime 10 with player 0.2 and
            // customer 0.5 gives 10 × 0.8 × 0.5 = 4 seconds.
            float time = _config.ServiceTime * (1.0f - Player.Stats.ServiceCoefficient) * (1.0f - Customer.Stats.ServiceCoefficient);

            // Stopping the previous coroutine leaves one countdown writing _timeLeft.
            if (_serviceCoroutine != null)
            {
                StopCoroutine(_serviceCoroutine);
            }
            _serviceCoroutine = ServiceCoroutine(time, state);
            StartCoroutine(_serviceCoroutine);
        }

        private IEnumerator ServiceCoroutine(float time, CompleteStates state)
        {
            _timeLeft = time;
            CustomerController thisCustomer = Customer as CustomerController;
            thisCustomer.SetService(true);
            Player.SetService(true);
            while (_timeLeft > 0.0f)
            {
                // Progress runs upward from 0: with time 4 and 3 seconds left it reports 0.25.
                thisCustomer.UpdateServiceTime((1.0f - _timeLeft / time));
                _timeLeft -= Time.deltaTime;
                yield return null;
            }
            // Clicks can push _timeLeft below zero, so it is set back to exactly zero.
            _timeLeft = 0.0f;
            Player.SetService(false, false);
            if (thisCustomer != null)
            {
                thisCustomer.OnBonusEndService(state);
                int score = thisCustomer.CalculateScore(true);
                Singleton<SpecialEffectController>.Instance.ShowResultText(score, thisCustomer.UI.transform.position, null);
                Singleton<BaseLevelController>.Instance.StatisticManager.AddCustomerCount(thisCustomer.CurrentMood);
                GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_Cash");
                if (OnScoreChange != null)
                {
                    OnScoreChange(score);
                }
                // The served customer stays in _customersQueue; OnCustomerLeave removes it and
                // moves the rest forward.
                Customer = null;
            }
        }

        private void AddQueuePoint()
        {
            Node node;
            // The first node is the object's stand position, and each later node is two columns
            // left and one row up from the previous one. A stand node at (10,5) gives (8,6), then
            // (6,7).
            if (_queuePoints.Count == 0)
            {
                node = GridBase.Instance.GetNodeFromVector(LevelObject.StandPosition.position);
            }
            else
            {
                int rand = Random.Range(-1, 2);
                node = GridBase.Instance.GetNode(_queuePoints[_queuePoints.Count - 1].X - 2,
                    _queuePoints[_queuePoints.Count - 1].Y + 1);
            }
            // If the grid has no node there, nothing is added, so _queuePoints can hold fewer
            // entries than _customersQueue.
            if (node != null)
            {
                _queuePoints.Add(node);
                if (OnQueueChange != null)
                {
                    OnQueueChange(node.WorldObject.transform.position);
                }
            }
        }

        /// <summary>
        /// Keeps one node per queued customer, so the first node, the stand position, goes only
        /// when the queue empties and the next customer gets it again. Listeners receive the new
        /// last node (the stand node when one remains), or the stand position they hold when none
        /// remains.
        /// </summary>
        private void RemoveLastQueuePoint()
        {
            if (_queuePoints.Count > _customersQueue.Count)
            {
                _queuePoints.RemoveAt(_queuePoints.Count - 1);
            }
            if (OnQueueChange != null)
            {
                if (_queuePoints.Count > 0)
                {
                    OnQueueChange(_queuePoints[_queuePoints.Count - 1].WorldObject.transform.position);
                }
                else
                {
                    OnQueueChange(LevelObject.StandPosition.position);
                }
            }
        }

        public void OnCustomerLeave(CustomerController customer)
        {
            if (_customersQueue.Contains(customer))
            {
                int index = _customersQueue.IndexOf(customer);
                Debug.Log("INDEX = " + index);
                if (_customersQueue.Count > 1)
                {
                    Debug.Log("Moving next " + (_customersQueue.Count - 1) + " customers");
                    // Everyone behind the leaving customer steps one node forward: in queue A, B,
                    // C, if B leaves (index 1), C moves to node 1.
                    for (int i = index + 1; i < _customersQueue.Count; i++)
                    {
                        if (_customersQueue[i] is CustomerController queuedCustomer)
                        {
                            queuedCustomer.MoveInQueue(_queuePoints[i - 1].WorldObject.transform.position);
                        }
                    }
                }
                // Removal comes after the moves, since the loop relies on the old indexes lining
                // up with _queuePoints.
                _customersQueue.RemoveAt(index);
                RemoveLastQueuePoint();
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Clicks count only while a service countdown runs, and each takes
            // ServiceSecondsPerClick off the remaining time.
            if (_timeLeft > 0)
            {
                _timeLeft -= GameSettings.GameConfig.ServiceSecondsPerClick;
            }
        }
    }
}
