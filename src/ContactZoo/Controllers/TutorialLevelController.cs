/*
 * Runs the tutorial level on top of the standard level flow, showing and hiding tutorial steps in
 * response to chair, station, table and customer events. Init subscribes to every chair and
 * station point and to the table, then prepares customers. The start coroutine shows step 0, waits
 * for the player and helpers, then spawns the first customer. This class spawns further customers
 * only on the first and third station service end and on the first table service, and counters
 * track how far the scripted sequence has got. Mood decrease stays off until the tutorial
 * controller reports completion.
 */
using System.Collections;
using System.Linq;
using ContactZoo.Characters;
using ContactZoo.Configs;
using ContactZoo.Level;
using ContactZoo.Minigames;
using ContactZoo.Saving;
using ContactZoo.Tutorial;
using UnityEngine;

namespace ContactZoo.Controllers
{
    public class TutorialLevelController : StandardLevelController
    {
        [SerializeField]
        private TutorialController _tutorialController;

        private int _servicesEndCount;
        private int _customersSetToStationCount;
        private int _arrivedCustomersCount;
        private int _servicedCustomersCount;
        private int _tableServiceCount;
        private int _servicesCount;
        /// <summary>
        /// Is -1 until the first drag begins. It then holds the station-set count from drag start,
        /// so OnCustomerEndDrag can tell whether the drop placed nobody at a station.
        /// </summary>
        private int _currentSetToStation = -1;
        public override LevelTypes LevelType => LevelTypes.TUTORIAL;
        public override bool IsMoodDecreasingEnabled => _tutorialController.IsTutorialComplete;

        public override void Init(ILevelConfig config)
        {
            base.Init(config);

            // These handlers stay subscribed, except OnFirstMinigameOpen and OnFirstCombo, which
            // remove themselves after firing once.
            foreach (var chair in _chairPoints)
                chair.OnCustomerSet += OnFirstCustomerSit;

            foreach (var station in StationPoints)
            {
                station.OnCustomerSet += OnFirstCustomerSetToStation;
                station.OnMinigameOpen += OnFirstMinigameOpen;
                station.OnServiceEnd += OnServiceEnd;
                station.OnPlayerSet += OnPlayerGoToStation;
                station.OnCombo += OnFirstCombo;
            }

            _tablePoint.OnScoreChange += OnTableEndService;
            _tablePoint.OnPlayerClick += OnTableClick;

            PrepareCustomers();
        }

        /// <summary>
        /// Always takes the lowest unused config index, so tutorial customers arrive in config
        /// order. Needs at least one unused config, because availableIndexes[0] throws on an
        /// empty list.
        /// </summary>
        protected override void GenerateCustomer()
        {
            var availableIndexes = new System.Collections.Generic.List<int>();
            for (var i = 0; i < _availibleCustomers.Count; i++)
            {
                if (!_usedCustomers.Contains(i))
                {
                    availableIndexes.Add(i);
                }
            }

            var config = _availibleCustomers[availableIndexes[0]];
            if (config != null)
            {
                var instance = Instantiate(_customerPrefab);
                // The suffix is the count before this spawn is added, so the third spawned
                // customer gets _2.
                instance.gameObject.name = instance.gameObject.name + "_" + Customers.Count;
                instance.transform.position = SpawnPoint.position;

                instance.OnCustomerSit += OnCustomerEnter;
                instance.OnEndAllServices += OnCustomerEndAllServices;
                instance.Init(config, false, false);

                // Marked used only when the config is non-null, so a null entry at the lowest free
                // index is picked again on every later call.
                _usedCustomers.Add(availableIndexes[0]);

                instance.OnBeginDragCustomer += OnCustomerBeginDrag;
                instance.OnEndDragCustomer += OnCustomerEndDrag;

                Customers.Add(instance);
            }
        }

        protected override IEnumerator AwaitPlayerAndHelpersCoroutine()
        {
            _levelUIManager.HideStartPanel();
            // The UI stays blocked while step 0 shows, until the player and any helpers report
            // ready.
            _levelUIManager.BlockUI(true);

            _tutorialController.ShowStep(0);
            // && binds tighter than ||, so a null or empty helper list skips the helper check and
            // only Player.IsReady is awaited.
            while (!Player.IsReady || _helpers != null && _helpers.Count > 0 && _helpers.Any(x => !x.IsReady))
            {
                yield return null;
            }

            _levelUIManager.BlockUI(false);
            _levelUIManager.OnGameStart();

            GenerateCustomer();
        }

        public override bool CanPlayerGo(ILevelPoint point)
        {
            // Movement permission comes entirely from the tutorial controller instead of the base
            // class rules.
            return _tutorialController.CanPlayerGo(point);
        }
        #region EVENTS

        private void OnCustomerBeginDrag(CustomerController customer)
        {
            // Hides every drag hint. OnCustomerEndDrag shows the right one again if the drop did
            // not reach a station.
            _tutorialController.HideStep(1);
            _tutorialController.HideStep(4);
            _tutorialController.HideStep(5);
            _tutorialController.HideStep(7);

            _currentSetToStation = _customersSetToStationCount;
        }

        private void OnCustomerEndDrag(CustomerController customer)
        {
            // An unchanged count means the customer was not set to a station, so the current
            // stage's hint returns. For example, a failed drop with count 1 shows step 4 again;
            // counts above 3 show nothing.
            if (_customersSetToStationCount == _currentSetToStation)
            {
                switch (_customersSetToStationCount)
                {
                    case 0:
                        _tutorialController.ShowStep(1);
                        break;
                    case 1:
                        _tutorialController.ShowStep(4);
                        break;
                    case 2:
                        _tutorialController.ShowStep(5);
                        break;
                    case 3:
                        _tutorialController.ShowStep(7);
                        break;
                }
            }
        }

        private void OnPlayerGoToStation()
        {
            _tutorialController.HideStep(2);
        }

        private void OnFirstCustomerSit(ILevelPoint point, ICharacter customer)
        {
            // Arrivals counted so far pick the hint: 0, 1 and 2 map to steps 1, 4 and 7, and later
            // arrivals show nothing.
            switch (_arrivedCustomersCount)
            {
                case 0:
                    _tutorialController.ShowStep(1);
                    break;
                case 1:
                    _tutorialController.ShowStep(4);
                    break;
                case 2:
                    _tutorialController.ShowStep(7);
                    break;
            }
        }

        private void OnFirstCustomerSetToStation(ILevelPoint point, ICharacter customer)
        {
            // Only the first placement switches from step 1 to step 2; OnPlayerGoToStation later
            // hides step 2.
            if (_customersSetToStationCount == 0)
            {
                _tutorialController.HideStep(1);
                _tutorialController.ShowStep(2);
            }

            _customersSetToStationCount++;
        }

        private void OnFirstMinigameOpen(IMinigamePanel panel)
        {
            // One-shot handler: it only unsubscribes itself from every station on the first
            // minigame opening.
            foreach (var station in StationPoints)
            {
                station.OnMinigameOpen -= OnFirstMinigameOpen;
            }
        }

        private void OnFirstCombo(IStationPoint point)
        {
            // Unsubscribes from all stations first, so step 8 appears only for the first combo
            // anywhere.
            foreach (var station in StationPoints)
            {
                station.OnCombo -= OnFirstCombo;
            }

            _tutorialController.ShowStep(8);
        }

        private void OnServiceEnd(IStationPoint point, ICharacter customer)
        {
            // Counts single services across all customers. The 1st and 3rd spawn a customer, the
            // 2nd shows step 5, and later ones do nothing here.
            _servicesCount++;
            if (_servicesCount == 1)
            {
                GenerateCustomer();
            }

            if (_servicesCount == 2)
            {
                _tutorialController.ShowStep(5);
            }

            if (_servicesCount == 3)
            {
                GenerateCustomer();
            }
        }

        private void OnCustomerEnter(ICharacter customer)
        {
            _arrivedCustomersCount++;
        }

        private void OnCustomerEndAllServices(ICharacter customer)
        {
            // Counts customers who finished every service. The 2nd shows step 6, and the 3rd shows
            // step 9, which a table click hides.
            _servicedCustomersCount++;
            if (_servicedCustomersCount == 2)
            {
                _tutorialController.ShowStep(6);
            }

            if (_servicedCustomersCount == 3)
            {
                _tutorialController.ShowStep(9);
            }
        }

        private void OnTableClick()
        {
            _tutorialController.HideStep(9);
        }

        private void OnTableEndService(int score)
        {
            _tableServiceCount++;

            // Runs only for the first table service. It starts mood decrease for customers neither
            // leaving nor in service, starts the level timer from Config.LevelTime, spawns a
            // customer and asks for the next one.
            if (_tableServiceCount == 1)
            {
                _tutorialController.ShowStep(10);
                foreach (var customer in Customers)
                {
                    if (customer.CurrentState != CustomerController.States.Leaving &&
                        customer.CurrentState != CustomerController.States.Service)
                    {
                        customer.StartMoodDecrease();
                    }
                }

                _levelUIManager.TimeSlider.Init(Config.LevelTime, null, true);
                GenerateCustomer();
                TryGetNextCustomer(false);
            }
        }
        #endregion
    }
}
