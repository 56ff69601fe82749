/*
 * Runs a service table. It keeps a line of customers on grid nodes, pairs the customer at the head
 * of the line with a player standing at the table, and times each service. Init builds the table
 * object and wires OnQueueChange to it, so it must run before LevelStartInit places the first node
 * at the stand position. SetCustomer appends a customer and a node, and service starts once both
 * the head customer and a player are present, whichever arrives last. OnCustomerLeave shifts the
 * rest of the line forward and drops a node, while clicks either send the player here or shorten
 * the running service.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using ContactZoo.Controllers;
using ContactZoo.Characters;
using ContactZoo.Pathfinding;
using ContactZoo.Translate;
using TMPro;
using ContactZoo.UI;
using ContactZoo.Sound;
using System.Collections;

namespace ContactZoo.Level
{
    public class TablePoint : MonoBehaviour, ITablePoint, IPointerClickHandler
    {
        private const string TABLE_KEY = "TABLE";

        private ICharacter _customer;
        public ILevelObject LevelObject { get; private set; }
        public ITableObject TableObject { get; private set; }
        public Transform Transform { get => transform; }
        public string ObjectID => TABLE_KEY;
        public LevelObjectState CurrentState => LevelObjectState.ACTIVE_UPGRADED;
        /// <summary>
        /// Counts customers committed to this table rather than those already standing in the line,
        /// so a table can fill up before anyone arrives.
        /// </summary>
        public bool IsAvailable => _assignedCustomers < GameSettings.GameConfig.MaxTableQueue; 
        public int UpgradePrice => 0;
        public ICharacter Player { get; private set; }
        public ICharacter Customer
        {
            get => _customer;
            // The event fires only for a non-null customer, so clearing Customer after a service
            // notifies nobody.
            private set
            {
                _customer = value;
                if (OnCustomerSet != null && _customer != null)
                    OnCustomerSet(this, _customer);
            }
        }
        public event OnPointSetEvent OnCustomerSet;
        public event OnQueueChangeHandler OnQueueChange;
        public event OnScoreChangeHandler OnScoreChange;
        public event OnPlayerClickHandler OnPlayerClick;

        /// <summary>
        /// Index 0 is the node under the stand position, and index i is where customer i of
        /// _customersQueue should stand.
        /// </summary>
        private List<Node> _queuePoints = new List<Node>();
        private List<ICharacter> _customersQueue;
        private List<ICharacter> _awaitersQueue;
        private IEnumerator _serviceCoroutine;
        /// <summary>
        /// Raised by AddAssignedCustomer and lowered only in OnCustomerLeave. It bounds IsAvailable
        /// and keeps the player busy while it stays above zero.
        /// </summary>
        private int _assignedCustomers;
        /// <summary>
        /// Remaining seconds of the current service, shared by ServiceCoroutine, which counts it
        /// down, and OnPointerClick, which cuts it.
        /// </summary>
        private float _timeLeft;

        public void Init(ILevelController controller)
        {
            _queuePoints = new List<Node>();
            _customersQueue = new List<ICharacter>();
            _awaitersQueue = new List<ICharacter>();
            _assignedCustomers = 0;
            LevelObject = Instantiate(GameSettings.CurrentChapter.Theme.Table as LevelObject);
            TableObject = LevelObject as TableObject;
            LevelObject.Init(LevelObjectState.ACTIVE);
            LevelObject.SetParent(transform);

            // Each new or removed node reports the position of the line's end to the table object.
            OnQueueChange += TableObject.UpdateCurrentStandPosition;
        }

        public void AddAssignedCustomer()
        {
            _assignedCustomers++;
        }

        private void AddQueuePoint()
        {
            Node node;
            // The first node is the stand position itself, so the head customer is served there.
            if (_queuePoints.Count == 0)
                node = GridBase.Instance.GetNodeFromVector(LevelObject.StandPosition.position);
            else
            {
                int xOffset = Random.Range(-1, 2);
                // Each later node is two columns left and one row up from the previous one, so the
                // line runs diagonally away from the table.
                node = GridBase.Instance.GetNode(_queuePoints[_queuePoints.Count - 1].X - 2,_queuePoints[_queuePoints.Count -1].Y + 1);
            }

            // GetNode can return null off the grid; then the line simply has fewer nodes than
            // customers.
            if (node != null)
            {
                _queuePoints.Add(node);
                if (OnQueueChange != null)
                    OnQueueChange.Invoke(node.WorldObject.transform.position);
            }
        }

        private void RemoveLastQueuePoint()
        {
            // The stand node is never removed, so at least one node remains however many customers
            // leave.
            if (_queuePoints.Count > 1)
                _queuePoints.RemoveAt(_queuePoints.Count - 1);
            if (OnQueueChange != null)
            {
                // With nodes stand, p1 and p2, removing p2 reports p1. Once only the stand node is
                // left, the stand position itself is reported.
                if (_queuePoints.Count > 1)
                    OnQueueChange.Invoke(_queuePoints[_queuePoints.Count - 1].WorldObject.transform.position);
                else
                    OnQueueChange.Invoke(LevelObject.StandPosition.position);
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
                    // Everyone behind the leaver steps one node forward: in line A, B, C, if B
                    // leaves (index 1), C moves to node 1.
                    for (int i = index + 1; i < _customersQueue.Count; i++)
                    {
                        var queuedCustomer = _customersQueue[i] as CustomerController;
                        if (queuedCustomer != null && i - 1 < _queuePoints.Count)
                            queuedCustomer.MoveInQueue(_queuePoints[i - 1].WorldObject.transform.position);
                    }
                }
                _customersQueue.RemoveAt(index);
                _assignedCustomers--;

                // The player is released only when no assigned customers remain, not just when the
                // line is empty.
                if (Player != null && _assignedCustomers <= 0)
                    Player.SetService(false, true);
                // Keeps the node count in step with the line, which is one node longer than the
                // number of customers after LevelStartInit.
                RemoveLastQueuePoint();
            }
        }
        public void LevelStartInit()
        {
            AddQueuePoint();
            LevelObject.SetLayerOrder();
        }

        public void OnCustomerArrive(CustomerController customer)
        {
            // The index is read before CheckQueue, and only the customer at index 0 becomes the
            // served Customer.
            int index = _customersQueue.IndexOf(customer);

            CheckQueue();
            if (index == 0)
            {
                Customer = customer;
                Service();
            }
        }

        /// <summary>
        /// Called from both SetPlayer and OnCustomerArrive, and does nothing until both a Customer
        /// and a Player are set.
        /// </summary>
        public void Service()
        {
            if (Customer != null && Player != null)
            {
                // Each coefficient shortens the time by multiplying by (1 - c); with base 4, player
                // 0.5 and customer 0.2 this gives 4 * 0.5 * 0.8 = 1.6 seconds.
                float serviceTime = GameSettings.GameConfig.BaseTableServiceTime 
                    * (1 - Player.Stats.ServiceCoefficient) * (1 - Customer.Stats.ServiceCoefficient);
                Debug.Log("Table service time = " + serviceTime);
                // Any running service is stopped first, so a repeated call restarts the timer
                // instead of running two at once.
                if (_serviceCoroutine != null)
                    StopCoroutine(_serviceCoroutine);
                _serviceCoroutine = ServiceCoroutine(serviceTime);
                StartCoroutine(_serviceCoroutine);
            }
        }

        IEnumerator ServiceCoroutine(float time)
        {
            CustomerController thisCustomer = Customer as CustomerController;
            if (thisCustomer != null)
            {
                _timeLeft = time;
                thisCustomer.SetService(true, false);	// Serving
                thisCustomer.StopMoodDecrease();
                Player.SetService(true, true);
                // Progress is 1 - _timeLeft / time; with time 2 and 0.5 seconds left, the customer
                // sees 0.75. Clicks can drop _timeLeft below zero, which ends the loop on the next
                // frame.
                while (_timeLeft > 0)
                {
                    _timeLeft -= Time.deltaTime;
                    thisCustomer.UpdateServiceTime(1 - _timeLeft/ time);
                    yield return null;
                }
                _timeLeft = 0;

                thisCustomer.OnTableEndService();
                if (Player != null)
                    Player.SetService(_assignedCustomers > 0, true);

                int score = thisCustomer.CalculateScore(false);
                Singleton<SpecialEffectController>.Instance.ShowResultText(score, thisCustomer.UI.transform.position);
                Singleton<BaseLevelController>.Instance.StatisticManager.AddCustomerCount(thisCustomer.CurrentMood);
                GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_Cash");
                if (OnScoreChange != null)
                    OnScoreChange(score);
                // Clearing Customer lets the next head customer take the table when it arrives.
                Customer = null;
            }
            
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // A click sends the player here only when the level controller allows it, no player
            // holds this table and a level player exists; otherwise, during a service, it speeds
            // the service up.
            if (Singleton<BaseLevelController>.Instance.CanPlayerGo(this) && Player == null
                && Singleton<BaseLevelController>.Instance.Player != null)
            {
                System.Action reached = () => { Singleton<BaseLevelController>.Instance.Player.SetToLevelPoint(this); };
                // As a lambda, the condition reads the table's state whenever it is called, not
                // the state at click time.
                System.Func<bool> condition = () => Player == null && Singleton<BaseLevelController>.Instance.Player != null;
                Singleton<BaseLevelController>.Instance.Player.AddToQueue(this, LevelObject.PlayerStandPosition.position, reached, condition, transform.position);
                if (OnPlayerClick != null)
                    OnPlayerClick();
            }
            else if (_timeLeft > 0)
            {
                _timeLeft -= GameSettings.GameConfig.ServiceSecondsPerClick;
            }
        }

        public void CustomerLeaving()
        {

        }

        public void Upgrade()
        {

        }

        private void OnDrawGizmos()
        {
           
        }

        private void OnDrawGizmosSelected()
        {
            
        }

        public bool SetPlayer(ICharacter player)
        {
            // Accepts a player only when the table is free, and always accepts null to free the
            // table. A second player is refused with false.
            if (Player == null || player == null)
            {
                // A player coming from another point frees that point first, so one player never
                // holds two points.
                if (player != null && player.CurrentPoint != null && player.CurrentPoint != (this as ILevelPoint))
                    player.CurrentPoint.SetPlayer(null);
                Player = player;
                Service();
                return true;
            }
            else
                return false;
        }

        public bool SetCustomer(ICharacter customer, bool isForced = false)
        {
            CustomerController customerController = customer as CustomerController;
            if (customerController != null)
            {
                // Only the first call for a customer adds it and a node and returns true; repeat
                // calls just re-run OnCustomerArrive and return false.
                if (!_customersQueue.Contains(customer))
                {
                    _customersQueue.Add(customer);
                    AddQueuePoint();
                    OnCustomerArrive(customerController);
                    return true;
                }
                else
                    OnCustomerArrive(customerController);
            }
            return false;
        }
        
        private void CheckQueue()
        {
            // Moves any customer more than 0.01 units from its assigned node back onto it, and
            // adds nodes when the line has outgrown them.
            for (int i = 0; i < _customersQueue.Count; i++)
            {
                if (i < _queuePoints.Count)
                {
                    if (Vector2.Distance(_customersQueue[i].Transform.position, _queuePoints[i].WorldObject.transform.position) > 0.01f)
                    {
                        CustomerController currentCustomer = _customersQueue[i] as CustomerController;
                        if (currentCustomer != null)
                            currentCustomer.MoveInQueue(_queuePoints[i].WorldObject.transform.position);
                    }
                }
                else
                {
                    AddQueuePoint();
                    CustomerController currentCustomer = _customersQueue[i] as CustomerController;
                    // The grid may have no node there, and then none was added.
                    if (currentCustomer != null && i < _queuePoints.Count)
                        currentCustomer.MoveInQueue(_queuePoints[i].WorldObject.transform.position);
                }
            }
        }

        private void OnDestroy()
        {
            // Drops all score listeners so they are not kept past this table's destruction.
            OnScoreChange = null;
        }
    }
}
