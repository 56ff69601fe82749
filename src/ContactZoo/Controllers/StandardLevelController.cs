/*
 * Runs one standard level from setup to its end. Init builds the level view, collects chair,
 * table, station and level points from it, and loads the save. StartGame writes the player's stats
 * back to the save and lays out the grid, spawn and exit points, the player and any helpers. A
 * coroutine then waits for all of them to be ready before customers and bonuses start. Customers
 * come from a rotation over the available configs, each drawn as regular or suspicious and as VIP
 * or not, and the delay between arrivals depends on how many chairs are busy. OnCustomerLeave ends
 * the level once the scene is empty and either the timer has run out or the rotation is used up.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ContactZoo.Cameras;
using ContactZoo.Characters;
using ContactZoo.Configs;
using ContactZoo.Level;
using ContactZoo.Pathfinding;
using ContactZoo.Saving;
using ContactZoo.Sound;
using UnityEngine;

namespace ContactZoo.Controllers
{
    public class StandardLevelController : BaseLevelController
    {
        public LevelConfig _testConfig;

        [SerializeField]
        private HelperController _helperPrefab;

        [SerializeField]
        protected SuspiciousController _suspiciousPrefab;

        /// <summary>
        /// Station configs not yet handed out; GetRandomStation removes each one it returns, so no
        /// config goes to two callers.
        /// </summary>
        protected List<IStationConfig> _availableStations;
        protected List<HelperController> _helpers = new List<HelperController>();
        protected IChairPoint[] _chairPoints;
        protected ITablePoint _tablePoint;

        /// <summary>
        /// Indexes into _availibleCustomers already spawned as regular customers in the current
        /// rotation; the list is cleared once every index has been used.
        /// </summary>
        protected List<int> _usedCustomers;
        private IEnumerator _bonusCoroutine;
        private List<LevelBonus> _bonuses = new List<LevelBonus>();
        private IEnumerator _endCoroutine;

        private Dictionary<string, bool> _stationSaves;
        private Dictionary<string, bool> _chairSaves;
        /// <summary>
        /// _suspiciousLeft is the level's remaining quota of suspicious customers, seeded from
        /// Config.SuspiciousAmount; _suspiciousOnScene counts those present now and gates both the
        /// on-scene cap and the end-of-level check.
        /// </summary>
        protected int _suspiciousLeft;
        protected int _suspiciousOnScene;
        /// <summary>
        /// Grows by 1 / CustomersCount after every non-VIP draw, so VIP odds rise the longer no VIP
        /// appears.
        /// </summary>
        private float _vipChanceAdditionalCoeff;
        private readonly Vector3 CAMERA_POSITION = new Vector3(0f, 0f, -10f);
        /// <summary>
        /// Time-slider value minus the arrival delay, stored at the last accepted
        /// TryGetNextCustomer call; later checked calls compare against it.
        /// </summary>
        private float _nextGenerationTime;
        private IEnumerator _nextCustomerCoroutine;

        //GETTERS
        public ITablePoint TablePoint { get { return _tablePoint; } }
        public IStationPoint[] Stations { get { return StationPoints; } }
        public CustomerController DraggingCustomer { get; set; }
        public override LevelTypes LevelType { get { return LevelTypes.STANDARD; } }
        public ILevelPoint[] LevelPoints { get; private set; }
        public IStationPoint[] StationPoints { get; private set; }

        public event OnChairEvent OnChairFree;

        public override void Init(ILevelConfig config)
        {
            Config = config;
            Customers = new List<CustomerController>();
            _availableStations = new List<IStationConfig>();

            // The view is instantiated and parented before the GetComponentsInChildren calls
            // below, so its chair, table and station points are the ones found.
            var levelView = Instantiate(Config.LevelView as LevelView);
            levelView.transform.SetParent(transform, false);
            GlobalSingleton<GameCameraController>.Instance.transform.position = CAMERA_POSITION;
            GlobalSingleton<GameCameraController>.Instance.ResizePlayerBackground(levelView.WalkableArea, _backgroundSprite);
            EnterPoint = levelView.EnterPoint;

            foreach (var item in Config.AvailableStations)
                _availableStations.Add(item);

            _chairPoints = GetComponentsInChildren<IChairPoint>();
            _tablePoint = GetComponentInChildren<ITablePoint>();
            StationPoints = GetComponentsInChildren<IStationPoint>();
            // Each chair reports being vacated through OnStand, which ChairFree re-raises as
            // OnChairFree.
            foreach (var chairPoint in _chairPoints)
            {
                chairPoint.Init(this);
                chairPoint.OnStand += ChairFree;
            }
            foreach (var stationPoint in StationPoints)
            {
                stationPoint.Init(this);
            }

            StationPoints = GetComponentsInChildren<IStationPoint>();

            _backgroundSprite.sprite = GameSettings.CurrentChapter.Theme.BackgroundImage;
            // A sorting order near the minimum of -32768 keeps the background behind sprites drawn
            // with higher orders.
            _backgroundSprite.sortingOrder = -32000;

            _tablePoint.Init(this);
            _tablePoint.OnScoreChange += ScoreChange;

            LevelPoints = GetComponentsInChildren<ILevelPoint>();

            // The save must be loaded before PlayerStats and PlayerMoney are read from the current
            // profile's player save.
            SaveManager.Instance.Load();
            var data = SaveManager.Instance.SaveData;
            _playerStats = new PlayerStats(data.CurrentProfile.CurrentSave.PlayerSave);

            PlayerMoney = data.CurrentProfile.CurrentSave.PlayerSave.Money;

            _levelUIManager.Init(this, _playerStats);

            _usedCustomers = new List<int>();
            _suspiciousLeft = Config.SuspiciousAmount;
            // Stopping before playing restarts the environment sound even if it was already
            // running.
            GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Stop_Environment");
            GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_Environment");
        }

        /// <summary>
        /// Picks a random remaining station: one with a minigame panel when hasMinigame is true,
        /// otherwise one without. The matches are ordered by random keys and the first is taken,
        /// then removed from the pool. At least one remaining station must be of the requested
        /// kind, since First throws on an empty sequence. An empty pool logs an error and returns
        /// null.
        /// </summary>
        public IStationConfig GetRandomStation(bool hasMinigame)
        {
            if (_availableStations.Count > 0)
            {
                IStationConfig result;
                if (hasMinigame)
                {
                    result = _availableStations.Where(x => x.MinigamePanel != null).OrderBy(x => UnityEngine.Random.value).First();
                }
                else
                {
                    result = _availableStations.Where(x => x.MinigamePanel == null).OrderBy(x => UnityEngine.Random.value).First();
                }
                _availableStations.Remove(result);
                return result;
            }
            else
            {
                Debug.LogError("Level has not any stations!");
                return null;
            }
        }

        /// <summary>
        /// Stops any running bonus loop before starting a new one, so at most one runs at a time.
        /// </summary>
        private void StartBonusGenerate()
        {
            if (_bonusCoroutine != null)
                StopCoroutine(_bonusCoroutine);

            _bonusCoroutine = BonusCoroutine();
            StartCoroutine(_bonusCoroutine);
        }

        /// <summary>
        /// Adds frame time until BonusPeriod is reached, then asks GameSettings.GetBonus for a
        /// bonus given the ones already placed. A null result places nothing, and the timer resets
        /// either way. The loop has no exit of its own; it runs until StartBonusGenerate restarts
        /// it or OnCustomerLeave stops it at the level's end.
        /// </summary>
        private IEnumerator BonusCoroutine()
        {
            var currentTime = 0f;
            var periodTime = GameSettings.GameConfig.BonusPeriod;
            while (true)
            {
                currentTime += Time.deltaTime;
                if (currentTime >= periodTime)
                {
                    var bonus = GameSettings.GetBonus(_bonuses);
                    if (bonus != null)
                    {
                        SetBonusOnScene(bonus);
                    }
                    currentTime = 0f;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Drops the bonus from the tracked list if present; Destroy is scheduled after the delay
        /// whether or not it was tracked.
        /// </summary>
        public void RemoveBonus(LevelBonus bonus, float destructionDelayTime)
        {
            if (_bonuses.Contains(bonus))
                _bonuses.Remove(bonus);
            Destroy(bonus.gameObject, destructionDelayTime);
        }

        private void SetBonusOnScene(LevelBonusConfig bonusConfig)
        {
            var levelBonus = Instantiate(bonusConfig.Bonus);
            levelBonus.Init(bonusConfig.MinFloatValue, bonusConfig.MaxFloatValue, this);
            levelBonus.Init(bonusConfig.MinIntValue, bonusConfig.MaxIntValue, this);
            _bonuses.Add(levelBonus);

            // Puts the bonus on a random grid node, offset by 5 along z; if no node comes back,
            // the bonus keeps the position it was instantiated at.
            var node = GridBase.Instance.GetRandomNode(true, true);
            if (node != null)
                levelBonus.transform.position = node.WorldObject.transform.position + new Vector3(0, 0, 5f);
        }

        public override void StartGame()
        {
            // Player money and stat levels are written to the save and saved before the level
            // begins.
            SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.PlayerSave.Money = PlayerMoney;
            SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.PlayerSave.MoneyLevel = _playerStats.MoneyLevel;
            SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.PlayerSave.MoodLevel = _playerStats.MoodLevel;
            SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.PlayerSave.ServiceLevel = _playerStats.ServiceLevel;
            SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.PlayerSave.SpeedLevel = _playerStats.WalkLevel;
            SaveManager.Instance.Save();
            // The grid must exist before level points initialise and before any node lookup below.
            GridBase.Instance.InitGrid();

            foreach (var levelPoint in LevelPoints)
            {
                levelPoint.LevelStartInit();
            }

            // Snaps the enter point to the centre of its grid node.
            var node = GridBase.Instance.GetNodeFromVector(EnterPoint.position);
            EnterPoint.position = node.WorldObject.transform.position;

            GameObject spawnPointGO = new GameObject("SpawnPoint");
            GameObject playerSpawnPointGo = new GameObject("PlayerSpawnPoint");

            SpawnPoint = spawnPointGO.transform;
            var playerSpawnPoint = playerSpawnPointGo.transform;
            // Customer spawn sits beside column 0 on the enter point's row. Subtracting (2, 0, -2)
            // moves it 2 lower in x and 2 higher in z, so a node at (1, 3, 0) gives (-1, 3, 2).
            var spawnNode = GridBase.Instance.GetNode(0, node.Y);
            SpawnPoint.position = spawnNode.WorldObject.transform.position - new Vector3(2f, 0, -2f);
            // Player spawn is 4 units below the row-0 node in the table's column.
            node = GridBase.Instance.GetNodeFromVector(TablePoint.TableObject.PlayerStandPosition.position);
            spawnNode = GridBase.Instance.GetNode(node.X, 0);
            playerSpawnPoint.position = spawnNode.WorldObject.transform.position - new Vector3(0, 4f, 0);

            GameObject exitPointGO = new GameObject("ExitPoint");
            ExitPoint = exitPointGO.transform;
            // Customers leave from the same point where they arrive.
            ExitPoint.position = SpawnPoint.position + new Vector3(0, 0, 0);

            SpawnPlayer(playerSpawnPoint.position, spawnNode);
            // Cancels a pending delayed arrival left over from an earlier run.
            if (_nextCustomerCoroutine != null)
            {
                StopCoroutine(_nextCustomerCoroutine);
            }
            // Built after SpawnPlayer because it reads Player.Stats.
            StatisticManager = new StatisticManager(Player.Stats, Config);
            // Pairs helper configs that are bought or listed as free for this level with stations
            // that allow a helper, in list order and one helper per station, until either list
            // runs out. For example, three configs and two such stations give two helpers and
            // leave the third config unused. Each helper starts 4 units below the row-0 node in
            // its station's column.
            if (StationPoints.Any(x => x.IsHelperCanStay))
            {
                var stationPointsWithHelper = StationPoints.Where(x => x.IsHelperCanStay).ToList();
                var helperConfigs = GameSettings.GameConfig.HelperConfigs.Where(
                    x => SaveManager.Instance.IsHelperBuyed(x) || (Config.FreeHelpers != null && Config.FreeHelpers.Contains(x))).ToList();
                if (helperConfigs != null && helperConfigs.Count > 0)
                {
                    var helperIndex = 0;
                    while (helperConfigs.Count > 0 && stationPointsWithHelper.Count > 0)
                    {
                        var helper = Instantiate(_helperPrefab);

                        GameObject helperSpawnPointGo = new GameObject("HelperSpawnPoint_" + helperIndex);
                        var helperSpawnPoint = helperSpawnPointGo.transform;
                        node = GridBase.Instance.GetNodeFromVector(stationPointsWithHelper[0].LevelObject.PlayerStandPosition.position);
                        spawnNode = GridBase.Instance.GetNode(node.X, 0);
                        helperSpawnPoint.position = spawnNode.WorldObject.transform.position - new Vector3(0, 4f, 0);

                        helper.Init(helperConfigs[0], stationPointsWithHelper[0], spawnNode);
                        helper.transform.position = helperSpawnPoint.position;
                        _helpers.Add(helper);

                        helperConfigs.RemoveAt(0);
                        stationPointsWithHelper.RemoveAt(0);
                        helperIndex++;
                    }
                }
            }

            _suspiciousOnScene = 0;
            StartCoroutine(AwaitPlayerAndHelpersCoroutine());
        }

        /// <summary>
        /// Hides the start panel and blocks the UI until the player and every helper report ready.
        /// Only then does play start: customers are prepared, the first one is spawned and the
        /// bonus loop begins.
        /// </summary>
        protected virtual IEnumerator AwaitPlayerAndHelpersCoroutine()
        {
            _levelUIManager.HideStartPanel();
            _levelUIManager.BlockUI(true);
            while (!Player.IsReady || (_helpers != null && _helpers.Count != 0 && _helpers.Any(x => !x.IsReady)))
            {
                yield return null;
            }
            _levelUIManager.BlockUI(false);
            _levelUIManager.OnGameStart();
            PrepareCustomers();
            GenerateCustomer();
            StartBonusGenerate();
        }

        /// <summary>
        /// Returns the first chair that is not busy and is ACTIVE or ACTIVE_UPGRADED, or null when
        /// there is none.
        /// </summary>
        public IChairPoint GetFreeChair()
        {
            return _chairPoints.Where(x => !x.IsBusy && (x.CurrentState == LevelObjectState.ACTIVE || x.CurrentState == LevelObjectState.ACTIVE_UPGRADED)).FirstOrDefault();
        }

        /// <summary>
        /// Spawns a customer, then waits before the next one until the timer ends. The wait is
        /// GenerationTimeAllBusy when no usable chair is free, GenerationTimeBusy when some chair
        /// is busy, and GenerationTime when every chair is empty.
        /// </summary>
        protected override IEnumerator GenerateCustomerCoroutine()
        {
            while (!_levelUIManager.IsTimerEnd)
            {
                GenerateCustomer();
                yield return new WaitForSeconds(GetFreeChair() == null ? GameSettings.GameConfig.GenerationTimeAllBusy : (IsAnyChairBusy() ? GameSettings.GameConfig.GenerationTimeBusy : GameSettings.GameConfig.GenerationTime));
            }
        }

        /// <summary>
        /// Checks every chair regardless of its state, unlike GetFreeChair.
        /// </summary>
        public bool IsAnyChairBusy()
        {
            return _chairPoints.Any(x => x.IsBusy);
        }

        private void ChairFree(IChairPoint chairPoint)
        {
            if (OnChairFree != null)
                OnChairFree(chairPoint);
        }

        /// <summary>
        /// Schedules the next arrival after the same chair-based delay as
        /// GenerateCustomerCoroutine. With checkNextDelay false, it always goes ahead. With it
        /// true, it goes ahead only when slider time minus delay exceeds the stored
        /// _nextGenerationTime; a stored 55 with delay 5 needs CurrentTime above 60. An accepted
        /// call cancels the pending arrival and stores the new value. A new arrival starts only
        /// while the timer runs and that value is positive, so CurrentTime 3 with delay 5 stores -2
        /// and schedules nothing.
        /// </summary>
        public virtual void TryGetNextCustomer(bool checkNextDelay)
        {
            var needDelay = GetFreeChair() == null ? GameSettings.GameConfig.GenerationTimeAllBusy : (IsAnyChairBusy() ? GameSettings.GameConfig.GenerationTimeBusy : GameSettings.GameConfig.GenerationTime);
            var isTimeToGenerate = !checkNextDelay || _nextGenerationTime < _levelUIManager.TimeSlider.CurrentTime - needDelay;
            if (_nextCustomerCoroutine != null && isTimeToGenerate)
            {
                StopCoroutine(_nextCustomerCoroutine);
            }

            if (isTimeToGenerate)
            {
                _nextGenerationTime = _levelUIManager.TimeSlider.CurrentTime - needDelay;
                Debug.LogFormat("IS TIMER END = {0}; NEXT GEN TIME = {1}; NEED TO GENERATE = {2}", _levelUIManager.IsTimerEnd, _nextGenerationTime, isTimeToGenerate);
            }

            if (!_levelUIManager.IsTimerEnd && _nextGenerationTime > 0 && isTimeToGenerate)
            {
                _nextCustomerCoroutine = NextCustomerRoutine(needDelay);
                StartCoroutine(_nextCustomerCoroutine);
            }
        }

        /// <summary>
        /// Waits the given delay, then spawns one customer.
        /// </summary>
        private IEnumerator NextCustomerRoutine(float delay)
        {
            yield return new WaitForSeconds(delay);
            GenerateCustomer();
        }

        /// <summary>
        /// Picks a random config index not yet used in the current rotation, clearing the rotation
        /// once every index is used. With three configs and 0 and 2 used, only index 1 remains.
        /// Only regular customers mark their index as used, so a suspicious draw leaves the config
        /// available.
        /// </summary>
        protected override void GenerateCustomer()
        {
            var availableIndexes = new List<int>();
            if (_usedCustomers.Count >= _availibleCustomers.Count)
            {
                _usedCustomers.Clear();
            }

            for (var i = 0; i < _availibleCustomers.Count; i++)
            {
                if (!_usedCustomers.Contains(i)) availableIndexes.Add(i);
            }

            var index = UnityEngine.Random.Range(0, availableIndexes.Count);
            var customerConfig = _availibleCustomers[availableIndexes[index]];

            if (customerConfig != null)
            {
                // VIP chance is VipsAmount / CustomersCount plus the accumulated boost, with the
                // cast avoiding integer division. With 2 VIPs among 10 customers it starts at 0.2,
                // and each non-VIP draw adds 0.1, so after three misses it is 0.5. A VIP is only
                // given while _vipsCount is above zero.
                float vipChance = (float)Config.VipsAmount / Config.CustomersCount + _vipChanceAdditionalCoeff;
                bool isVip = UnityEngine.Random.value < vipChance && _vipsCount > 0;
                if (!isVip)
                    _vipChanceAdditionalCoeff += 1 / (float)Config.CustomersCount;
                else
                {
                    _vipsCount--;
                }
                // A suspicious draw is possible only if several conditions hold: at least one
                // regular customer was used this rotation, quota remains, the on-scene count is
                // under MaxSuspiciousOnScene, and a usable chair is free. The base chance gains
                // SuspiciousBoost when free usable chairs number at most
                // MaxChairsForSuspiciousBoost.
                var suspiciousChance = 0f;
                if (_usedCustomers.Count > 0 && _suspiciousLeft > 0 && _suspiciousOnScene < GameSettings.GameConfig.MaxSuspiciousOnScene && GetFreeChair() != null)
                {
                    suspiciousChance = GameSettings.GameConfig.SuspiciousBaseChance;
                    if (_chairPoints.Where(x => !x.IsBusy && (x.CurrentState == LevelObjectState.ACTIVE || x.CurrentState == LevelObjectState.ACTIVE_UPGRADED)).Count() <= GameSettings.GameConfig.MaxChairsForSuspiciousBoost)
                    {
                        suspiciousChance += GameSettings.GameConfig.SuspiciousBoost;
                    }
                }
                var isSuspicious = UnityEngine.Random.value < suspiciousChance;

                if (!isSuspicious)
                {
                    var customer = Instantiate(_customerPrefab);
                    customer.gameObject.name = customer.gameObject.name + "_" + Customers.Count;
                    customer.transform.position = SpawnPoint.position;
                    customer.Init(customerConfig, isVip);
                    _usedCustomers.Add(availableIndexes[index]);
                    Customers.Add(customer);
                }
                else
                {
                    var suspicious = Instantiate(_suspiciousPrefab);
                    suspicious.gameObject.name = "Suspicious" + Customers.Count;
                    suspicious.transform.position = SpawnPoint.position;
                    suspicious.Init(customerConfig, this, isVip);
                    // Counts against both the quota and the on-scene total; suspicious customers
                    // are not added to Customers, and RemoveSuspicious lowers the on-scene total
                    // again.
                    _suspiciousLeft--;
                    _suspiciousOnScene++;
                }
            }
        }

        /// <summary>
        /// Replaces a suspicious customer with a regular one at its position, keeping its chair.
        /// The new customer joins Customers but not the rotation in _usedCustomers.
        /// </summary>
        public void AddTransformedCustomer(SuspiciousController origin, ICustomerConfig customerConfig, bool isVip)
        {
            var customer = Instantiate(_customerPrefab);
            customer.gameObject.name = customer.gameObject.name + "_" + Customers.Count;
            customer.transform.position = origin.transform.position;
            customer.Init(customerConfig, isVip, false, origin.Chair);
            Customers.Add(customer);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            OnChairFree = null;
        }
        
        /// <summary>
        /// Removes the customer and ends the level once no customers or suspicious ones remain and
        /// either the timer has ended or every config in the rotation was used. Ending computes the
        /// level money and saves unless the levels cheat is on. It also restarts the end coroutine
        /// and stops the bonus loop. The leave sound plays on every call.
        /// </summary>
        public override void OnCustomerLeave(CustomerController customer)
        {
            if (Customers.Contains(customer))
            {
                Customers.Remove(customer);
            }

            if (Customers.Count == 0 && _suspiciousOnScene <= 0)
            {
                if (_levelUIManager.IsTimerEnd || _usedCustomers.Count == _availibleCustomers.Count)
                {
                    StatisticManager.SetMoneyForLevel();
                    if (!GameSettings.IsLevelsCheat)
                    {
                        SaveLevelData();
                    }
                    if (_endCoroutine != null)
                    {
                        StopCoroutine(_endCoroutine);
                    }
                    _endCoroutine = EndLevelCoroutine();
                    StartCoroutine(_endCoroutine);

                    if (_bonusCoroutine != null)
                    {
                        StopCoroutine(_bonusCoroutine);
                    }
                }
            }

            GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_Leave");
        }

        /// <summary>
        /// A score at or above ScoreToPassLevel makes the player and helpers happy and shows the
        /// victory effect one second later; otherwise the UI's level-end handling runs at once.
        /// </summary>
        private IEnumerator EndLevelCoroutine()
        {
            if (StatisticManager.Score >= Config.ScoreToPassLevel)
            {
                SetPlayerAndHelpersHappy(true);
                yield return new WaitForSeconds(1f);
                _levelUIManager.VictoryEffect.gameObject.SetActive(true);
            }
            else
            {
                _levelUIManager.OnLevelEnd();
            }
        }

        /// <summary>
        /// Lowers the on-scene count and reruns the end-of-level check with a null customer, which
        /// removes nothing from Customers.
        /// </summary>
        public void RemoveSuspicious()
        {
            _suspiciousOnScene--;
            OnCustomerLeave(null);
        }

        public override void BeginDrag(CustomerController character)
        {
            DraggingCustomer = character;
        }

        public override void EndDrag()
        {
            DraggingCustomer = null;
        }

        /// <summary>
        /// In this level type the player may go to any point.
        /// </summary>
        public override bool CanPlayerGo(ILevelPoint point)
        {
            return true;
        }

        /// <summary>
        /// Sets swap hints. A customer at a station other than the one it wants is flagged, along
        /// with its partner, when another occupied station holds a customer who wants this station.
        /// That partner's station must also be the one the first customer wants: A at X wanting Y
        /// pairs with B at Y wanting X. Customers already at their wanted station, or without such
        /// a partner, are unflagged.
        /// </summary>
        public override void MarkSwapCharacters()
        {
            var stationPoints = StationPoints.Where(x => x.Customer != null);
            if (stationPoints != null)
            {
                foreach (var stationPoint in stationPoints)
                {
                    var customer1 = (CustomerController)stationPoint.Customer;
                    if (customer1.CurrentStationWish != stationPoint.StationConfig)
                    {
                        var hasSwapCustomer = false;
                        foreach (var otherStationPoint in stationPoints)
                        {
                            if (otherStationPoint.Customer != null && customer1.CurrentStationWish == otherStationPoint.StationConfig)
                            {
                                var customer2 = (CustomerController)otherStationPoint.Customer;
                                if (customer2.CurrentStationWish == stationPoint.StationConfig)
                                {
                                    hasSwapCustomer = true;
                                    customer2.UI.ToggleSwap(true);
                                    customer1.UI.ToggleSwap(true);
                                }
                            }
                        }
                        if (!hasSwapCustomer)
                        {
                            customer1.UI.ToggleSwap(false);
                        }
                    }
                    else
                    {
                        customer1.UI.ToggleSwap(false);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the customers who could swap with the given one under the same mutual rule, an
        /// empty list when none can, or null when the customer is at no station.
        /// </summary>
        public List<ICharacter> FindSwapCharacter(ICharacter customer)
        {
            var point1 = StationPoints.Where(x => x.Customer == customer).FirstOrDefault();
            var customer1 = (CustomerController)customer;
            if (point1 != null && customer1 != null)
            {
                var swapCharacters = new List<ICharacter>();
                foreach (var point2 in StationPoints)
                {
                    if (point2.Customer != null && point2.Customer != customer)
                    {
                        var customer2 = (CustomerController)point2.Customer;
                        if (point2.StationConfig == customer1.CurrentStationWish && customer2.CurrentStationWish == point1.StationConfig)
                        {
                            swapCharacters.Add(customer2);
                        }
                    }
                }
                return swapCharacters;
            }
            return null;
        }

        /// <summary>
        /// Also applies the mood to each helper.
        /// </summary>
        public override void SetPlayerAndHelpersHappy(bool isHappy)
        {
            base.SetPlayerAndHelpersHappy(isHappy);
            if (_helpers != null && _helpers.Count > 0)
            {
                foreach (var helper in _helpers)
                {
                    helper.SetHappy(isHappy);
                }
            }
        }
    }
}
