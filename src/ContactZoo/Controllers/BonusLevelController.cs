/*
 * Runs the bonus level. Init binds the level view, camera, background, bonus point and saved
 * player data, and StartGame must run after it: StartGame builds the grid, derives spawn, player
 * and exit points from grid nodes, spawns the player and starts customer generation. Customers
 * arrive from the left while the level timer runs and the queue is below its cap. When the timer
 * has ended and the last customer leaves, statistics are finalised, progress is saved unless the
 * levels cheat is on, and the victory or end panel is shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ContactZoo.Cameras;
using ContactZoo.Characters;
using ContactZoo.Configs;
using ContactZoo.Level;
using ContactZoo.Sound;
using UnityEngine;

namespace ContactZoo.Controllers
{
    public class BonusLevelController : BaseLevelController
    {
        private readonly Vector3 CAMERA_POSITION = new Vector3(0, 0, -10);
        
        /// <summary>
        /// Set in Init from the level view and used by StartGame to place the player, so Init must
        /// come first.
        /// </summary>
        private IBonusPoint _bonusPoint;
        /// <summary>
        /// Config of the previous customer, kept so two customers in a row differ when possible.
        /// </summary>
        private Configs.ICustomerConfig _lastCustomer;
        /// <summary>
        /// Generation pauses while Customers.Count is at or above this value.
        /// </summary>
        [SerializeField] private int _maxQueueLength;

        public IBonusPoint BonusPoint { get { return _bonusPoint; } }
        public override LevelTypes LevelType
        {
            get { return LevelTypes.BONUS; }
        }

        /// <summary>
        /// Empty: customers are not dragged on the bonus level.
        /// </summary>
        public override void BeginDrag(CustomerController character)
        {
        }

        public override void EndDrag()
        {
        }

        public override void Init(Configs.ILevelConfig config)
        {
            Config = config;
            Customers = new List<CustomerController>();
            // The level view is re-parented with worldPositionStays false, so its local transform
            // is kept under this controller.
            LevelView levelView = GetComponentInChildren<LevelView>();
            levelView.transform.SetParent(transform, false);
            GameCameraController.Instance.transform.position = CAMERA_POSITION;
            GameCameraController.Instance.ResizePlayerBackground(levelView.WalkableArea, _backgroundSprite);

            EnterPoint = levelView.EnterPoint;
            _bonusPoint = levelView.GetComponentInChildren<IBonusPoint>(true);
            _bonusPoint.Init(this);
            // Scores reported by the bonus point go into StatisticManager, which is only created
            // in StartGame.
            _bonusPoint.OnScoreChange += ScoreChange;



            _backgroundSprite.sprite = GameSettings.CurrentChapter.Theme.BackgroundImage;
            // The lowest sorting order puts the background behind the other sprites.
            _backgroundSprite.sortingOrder = -32000;

            Saving.SaveManager.Instance.Load();
            Saving.SaveData saveData = Saving.SaveManager.Instance.SaveData;

            _playerStats = new PlayerStats(saveData.CurrentProfile.CurrentSave.PlayerSave);
            PlayerMoney = saveData.CurrentProfile.CurrentSave.PlayerSave.Money;
            _levelUIManager.Init(this, _playerStats);
            // Stopping the environment sound first restarts it rather than layering a second
            // instance.
            WwiseAudioControlService.Instance.TriggerEvent("Stop_Environment");
            WwiseAudioControlService.Instance.TriggerEvent("Play_Environment");
        }

        public override void OnCustomerLeave(CustomerController customer)
        {
            if (Customers.Contains(customer))
            {
                Customers.Remove(customer);
            }
            // The level ends only once the timer is over and the queue is empty, so customers
            // still being served keep it open.
            if (_levelUIManager.IsTimerEnd && Customers.Count == 0)
            {
                StatisticManager.SetMoneyForLevel();
                if (!GameSettings.IsLevelsCheat)
                {
                    SaveLevelData();
                }
                StartCoroutine(EndLevelCoroutine());
            }
            WwiseAudioControlService.Instance.TriggerEvent("Play_Leave");
        }

        private IEnumerator EndLevelCoroutine()
        {
            if (StatisticManager.Score >= Config.ScoreToPassLevel)
            {
                SetPlayerAndHelpersHappy(true);
                // One second of happy animation before the victory effect appears.
                yield return new WaitForSeconds(1);
                _levelUIManager.VictoryEffect.gameObject.SetActive(true);
            }
            else
            {
                _levelUIManager.OnLevelEnd();
            }
        }

        public override void StartGame()
        {
            Saving.SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.PlayerSave.Money = PlayerMoney;
            Saving.SaveManager.Instance.Save();

            // The grid must exist before any node lookup below.
            Pathfinding.GridBase.Instance.InitGrid();
            _bonusPoint.LevelStartInit();

            Pathfinding.Node entryNode = Pathfinding.GridBase.Instance.GetNodeFromVector(EnterPoint.position);
            EnterPoint.position = entryNode.WorldObject.transform.position;

            GameObject spawnGameObject = new GameObject("SpawnPoint");
            GameObject playerSpawnGameObject = new GameObject("PlayerSpawnPoint");
            SpawnPoint = spawnGameObject.transform;
            Transform playerSpawnPoint = playerSpawnGameObject.transform;
            // Column 0 on the entry node's row; the offset of (-2, 0, +2) puts the spawn point
            // beyond that edge.
            Pathfinding.Node spawnNode = Pathfinding.GridBase.Instance.GetNode(0, entryNode.Y);
            SpawnPoint.position = spawnNode.WorldObject.transform.position - new Vector3(2f, 0f, -2f);

            spawnNode = Pathfinding.GridBase.Instance.GetNodeFromVector(BonusPoint.LevelObject.PlayerStandPosition.position);
            // Row 0 in the column of the bonus point's stand position, shifted 4 units down so the
            // player walks in from below.
            Pathfinding.Node playerSpawnNode = Pathfinding.GridBase.Instance.GetNode(spawnNode.X, 0);
            playerSpawnPoint.transform.position = playerSpawnNode.WorldObject.transform.position - new Vector3(0f, 4f, 0f);

            GameObject exitGameObject = new GameObject("ExitPoint");
            ExitPoint = exitGameObject.transform;
            ExitPoint.position = SpawnPoint.position + new Vector3(0f, 0f, 0f);


            SpawnPlayer(playerSpawnPoint.transform.position, playerSpawnNode);
            // Stops a generator left from an earlier start so only one runs.
            if (_generateCustomersCoroutine != null)
                StopCoroutine(_generateCustomersCoroutine);
            // Created after SpawnPlayer because it needs Player.Stats.
            StatisticManager = new StatisticManager(Player.Stats, Config);
            StartCoroutine(AwaitPlayerCoroutine());
            PrepareCustomers();
            _generateCustomersCoroutine = GenerateCustomerCoroutine();
            StartCoroutine(_generateCustomersCoroutine);
        }

        private IEnumerator AwaitPlayerCoroutine()
        {
            _levelUIManager.HideStartPanel();
            _levelUIManager.BlockUI(true);
            // Polls once per frame with the UI blocked until the player reports ready.
            while (!Player.IsReady)
            {
                yield return null;
            }
            _levelUIManager.BlockUI(false);
            _levelUIManager.OnGameStart();
        }

        protected override void GenerateCustomer()
        {
            Debug.Log("Try to generate customer");
            // Excludes the previous config. With [A, B] and last A, only B is left; with the
            // single config [A], the filter is empty and the full list is used, so A repeats.
            IEnumerable<ICustomerConfig> available = _availibleCustomers
                .Where(x => x != _lastCustomer);
            if (available == null || available.Count() == 0)
            {
                available = _availibleCustomers;
            }
            _lastCustomer = available
                .ElementAt(Random.Range(0, available.Count()));

            if (_lastCustomer != null)
            {
                Debug.Log("Successful generating customer");
                CustomerController customer = Instantiate(_customerPrefab);
                // The suffix is the queue length at creation, so names can repeat after customers
                // leave.
                customer.gameObject.name += "_" + Customers.Count;
                customer.transform.position = SpawnPoint.position;
                customer.Init(_lastCustomer, false, true, null);
                Customers.Add(customer);
            }
        }

        protected override System.Collections.IEnumerator GenerateCustomerCoroutine()
        {
            while (!_levelUIManager.IsTimerEnd)
            {
                if (Customers.Count < _maxQueueLength)
                {
                    Debug.Log("Generating customer");
                    GenerateCustomer();
                    // After each spawn the loop waits the configured generation time; when the
                    // queue is full it checks again next frame.
                    yield return new WaitForSeconds(GameSettings.GameConfig.GenerationTime);
                }
                else
                {
                    yield return null;
                }
            }
        }

        public override bool CanPlayerGo(ILevelPoint point)
        {
            // The player may move to any point on this level.
            return true;
        }
    }
}
