using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ContactZoo.Cameras;
using ContactZoo.Characters;
using ContactZoo.Configs;
using ContactZoo.Level;
using ContactZoo.Saving;
using ContactZoo.UI;
using UnityEngine;

namespace ContactZoo.Controllers
{
    /// <summary>
    /// Контроллер, отвечающий за 
    /// создание объектов, подготовку UI
    /// и запуск игры
    /// </summary>
    public abstract class BaseLevelController : Singleton<BaseLevelController>, ILevelController
    {
        [SerializeField] protected SpriteRenderer _backgroundSprite;
        [SerializeField] protected PlayerController _playerPrefab;
        [SerializeField] protected CustomerController _customerPrefab;
        [SerializeField] protected LevelUIManager _levelUIManager;
        
        protected Pathfinding.Node _enterNode;
        protected PlayerStats _playerStats;
        protected IEnumerator _generateCustomersCoroutine;
        protected List<ICustomerConfig> _availibleCustomers;
        protected int _vipsCount;

        // метод для корректного старта на каждом из уровней
        public abstract void Init(ILevelConfig config);

        private readonly Vector3 CAMERA_POSITION = new Vector3(0, 0, -10);
        
        public Camera GameCamera
        {
            get { return GameCameraController.Instance.Camera; }
        }
        public PlayerController Player { get; protected set; }
        public Transform EnterPoint { get; protected set; }
        /// <summary>
        /// Временный литерал, для облегчения задачи с колллайдерами на первых этапах тестирования
        /// </summary>
        public Transform SpawnPoint { get; protected set; }
        public Transform ExitPoint { get; protected set; }
        /// <summary>
        /// Тип уровня в наличиии обратных связей для допускания ошибок
        /// </summary>
        public abstract LevelTypes LevelType { get; }
        /// <summary>
        /// В текущей версии - деньги начисляются после уровня.
        /// </summary>
        public int PlayerMoney { get; protected set; }
        public ILevelConfig Config { get; protected set; }
        public List<CustomerController> Customers { get; protected set; }
        public StatisticManager StatisticManager { get; protected set; }

        public event MoneyChangeHandler OnMoneyChange;

        public bool IsTimerEnabled
        {
            // The timer runs on every level type except the tutorial.
            get { return LevelType != LevelTypes.TUTORIAL; }
        }
        public float GetMoodTime(CustomerMood mood, bool isVip)
        {
            // Divides the base mood time by the remaining fraction after the player's mood
            // coefficient, so a coefficient of 0.2 turns a 10 s base into 12.5 s. A coefficient of
            // 1 would divide by zero, so it must stay below 1.
            return GameSettings.GameConfig.GetMoodTime(mood, isVip) / (1 - _playerStats.MoodCoefficient);
        }

        public virtual bool IsMoodDecreasingEnabled
        {
            // Mood only drops on standard levels; subclasses may override this.
            get { return LevelType == LevelTypes.STANDARD; }
        }
        public abstract void StartGame();

        /// <summary>
        /// Корутина генерации посетителей. Следует запускать только после подготовки уровня.
        /// </summary>
        protected abstract IEnumerator GenerateCustomerCoroutine();
        /// <summary>
        /// Очередной метод генеции. Реализация может быть изменена в любой момент.
        /// </summary>
        protected abstract void GenerateCustomer();

        /// <summary>
        /// Метод для корректного вывода из игры посетителей
        /// </summary>
        /// <param name="customer">Посетитель</param>
        public abstract void OnCustomerLeave(CustomerController customer);

        /// <summary>
        /// Метод для начала перемещения персонажей по уровню.
        /// Некоторые из контроллеров имеют на уровне сложные перемещения(например перемещения на бонусном).
        /// При этом на других уровнях перемещение может быть любым!
        /// При помощи BeginDrag и EndDrag задаётся каким персонажам
        /// разрешено и разрешенно ли каждому отдельному отправляться в указанную Ноду 
        /// </summary>
        /// <param name="character">Персонаж для перемещения</param>
        public abstract void BeginDrag(CustomerController character);

        /// <summary>
        /// Метод для окончания перемещения
        /// </summary>
        public abstract void EndDrag();

        /// <summary>
        /// Метод спрашивает у контроллера уровня, разрешено ли перемещать игрока в данную точку
        /// </summary>
        /// <param name="point">point</param>
        public abstract bool CanPlayerGo(ILevelPoint point);

        /// <summary>
        /// Zero and negative amounts are ignored, so this cannot be used to subtract money;
        /// spending goes through Buy.
        /// </summary>
        public void AddMoney(int money)
        {
            if (money > 0)
            {
                PlayerMoney += money;

                if (OnMoneyChange != null)
                    OnMoneyChange.Invoke();
            }
        }

        public void AddBonusMoney(int money)
        {
            if (money > 0)
            {
                // Unlike AddMoney, this also records the amount in the statistics, so it counts
                // toward BonusMoney in the saved level record.
                StatisticManager.AddBonusMoney(money);
                PlayerMoney += money;

                if (OnMoneyChange != null)
                    OnMoneyChange.Invoke();
            }
        }

        public void PlaceUIObject(RectTransform rectTransform, Vector3 worldPosition)
        {
            _levelUIManager.SetObjectToScene(rectTransform, worldPosition, GameCamera);
        }

        protected void SpawnPlayer(Vector3 position, Pathfinding.Node enterPoint)
        {
            // Player is created here and must exist before anything reads Player.Stats or
            // Player.IsReady.
            Player = GameObject.Instantiate(_playerPrefab);
            Player.transform.position = position;
            Player.Init(_playerStats, enterPoint);
        }

        public void Buy(int money)
        {
            // A purchase the player cannot afford deducts nothing, but stats and money are still
            // written to the save and listeners are still notified.
            if (PlayerMoney >= money)
            {
                PlayerMoney -= money;
            }

            SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.PlayerSave.Money = PlayerMoney;

            SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.PlayerSave.Money = PlayerMoney;
            SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.PlayerSave.MoneyLevel = _playerStats.MoneyLevel;
            SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.PlayerSave.MoodLevel = _playerStats.MoodLevel;
            SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.PlayerSave.ServiceLevel = _playerStats.ServiceLevel;
            SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.PlayerSave.SpeedLevel = _playerStats.WalkLevel;
            SaveManager.Instance.Save();

            DispatchMoneyChange();
        }

        protected void ScoreChange(int score)
        {
            StatisticManager.AddScore(score);
        }

        protected void SaveLevelData()
        {
            IChapterConfig chapter = GameSettings.CurrentChapter;
            // The chapter entry is created on demand before looking up this level's record. A
            // second SaveChapter call below covers a chapter entry that exists but lacks this
            // level.
            if (!SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.Progress.ContainsKey(chapter.ID))
            {
                SaveManager.Instance.SaveChapter(chapter);
            }
            LevelSave save = SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.Progress[chapter.ID].ChapterProgress.Where(x => x.ID == Config.ID).FirstOrDefault();
            if (save == null)
            {
                SaveManager.Instance.SaveChapter(chapter);
                save = SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.Progress[chapter.ID].ChapterProgress.Where(x => x.ID == Config.ID).FirstOrDefault();
            }
            bool isNowDone = StatisticManager.Score >= Config.ScoreToPassLevel;
            // Only earnings above what the stored best run already recorded are paid out. For
            // example, 150 total against a saved 100 + 20 + 10 pays 20, and a poorer run pays
            // nothing because the result is clamped to zero.
            int moneyToPlayer = StatisticManager.TotalMoney - (save.MoneyForPassing + save.MoneyForCombo + save.BonusMoney);
            if (moneyToPlayer < 0)
            {
                moneyToPlayer = 0;
            }
            // The saved record is replaced only by a passing run with a strictly higher score. A
            // failed run (paid nothing) and equal or lower scores leave the stored money fields
            // untouched, so the next payout is still measured against the best paid run.
            if (save.Score < StatisticManager.Score && isNowDone)
            {
                save.IsDone = isNowDone;
                save.IsExpertDone = StatisticManager.Score >= Config.ScoreToPassExpertLevel;
                save.MoneyForCombo = StatisticManager.ComboMoney;
                save.MoneyForPassing = StatisticManager.MoneyForLevel;
                save.Score = StatisticManager.Score;
                save.BonusMoney = StatisticManager.BonusMoney;
                save.CustomersLeft = StatisticManager.LeaveCount;
                save.CustomersServed = new XmlSerializableDictionary<CustomerMood, int>();
                foreach (KeyValuePair<CustomerMood, int> pair in StatisticManager.CustomersCount)
                {
                    save.CustomersServed.Add(pair.Key, pair.Value);
                }
                save.CustomersWait = StatisticManager.AwaitersCount;
            }
            // Money is credited only when this run reaches the pass score, whether or not it beat
            // the saved record.
            SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.PlayerSave.Money += isNowDone ? moneyToPlayer : 0;
            bool isFullyDone = true;
            // Hard mode needs every current chapter to have a saved progress entry and expert
            // completion on every level in it. A chapter that was never saved counts as not done.
            foreach (IChapterConfig chapterConfig in GameSettings.ChaptersList.CurrentChapters)
            {
                if (!SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.Progress.ContainsKey(chapterConfig.ID))
                {
                    isFullyDone = false;
                    break;
                }
                if (SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.Progress[chapterConfig.ID].ChapterProgress.Any(x => !x.IsExpertDone))
                {
                    isFullyDone = false;
                    break;
                }
            }
            if (isFullyDone)
            {
                // IsFirstHardModeActive is raised only on the transition from inactive to active,
                // so it marks the first unlock rather than every later completion.
                if (!SaveManager.Instance.SaveData.CurrentProfile.IsHardModeActive)
                {
                    SaveManager.Instance.SaveData.CurrentProfile.IsFirstHardModeActive = true;
                }
                SaveManager.Instance.SaveData.CurrentProfile.IsHardModeActive = true;
            }
            SaveManager.Instance.Save();
        }

        /// <summary>
        /// Мы делаем копию списка и декремент для более легкого ообращения
        /// и графической отладки
        /// </summary>
        protected void PrepareCustomers()
        {
            // The list is copied so generation code can change it without altering the level
            // config.
            _availibleCustomers = Config.AvailableCustomers.ToList();
            _vipsCount = Config.VipsAmount;
        }

        protected void DispatchMoneyChange()
        {
            if (OnMoneyChange != null)
                OnMoneyChange.Invoke();
        }

        public virtual void MarkSwapCharacters() 
        { 
        }

        public virtual void SetPlayerAndHelpersHappy(bool isHappy)
        {
            if (Player != null)
            {
                Player.SetHappy(isHappy);
            }
        }

    }
}
