/*
 * Describes one level as a ScriptableObject asset: identity and type, customer counts and pools
 * for normal and hard mode, VIP and suspicious amounts, comics and dialogs, stations, theme,
 * bestseller flags, free helpers, random-event chances and pass rewards. Several members read
 * GameSettings.IsHardMode on every access, so the customer count, pool, score targets and level
 * time follow the current mode and are not fixed when the asset loads. Score targets and level
 * time are never stored; they are recomputed from the active pool and GameSettings.GameConfig on
 * each read.
 */
using ContactZoo.Controllers;
using ContactZoo.Dialogs;
using ContactZoo.Level;
using SubjectNerd.Utilities;
using System;
using System.Linq;
using UnityEngine;

namespace ContactZoo.Configs {
	[CreateAssetMenu(menuName = "Contact Zoo/Level Config")]
	public class LevelConfig : ScriptableObject, ILevelConfig {
		[Header("Appearance")]
		[UniqueIdentifier]
		[SerializeField]
		private string                  _levelId;
		[SerializeField]
		private string                  _name                       = "LevelName";
		[SerializeField]
		private LevelTypes              _levelType;
		/// <summary>
		/// When set, CalculateScores counts one customer fewer, which lowers both score targets;
		/// CalculateTime does not look at it.
		/// </summary>
		[SerializeField]
		private bool                    _isEasyLevel                = default;
		[SerializeField]
		private int                     _customersCount             = 5;
		[SerializeField]
		private int                     _customersHardcoreCount     = 5;
		[SerializeField]
		private int						_vipsAmount					= 0;
		[SerializeField]
		private int						_suspiciousAmount			= default;
		[SerializeField, Range(0, 1)]
		private float                   _vipChance                  = 0.1f;
		[SerializeField]
		private ComicsData              _comics;
		[SerializeField]
		private DialogConfig            _dialog                     = default;
		[SerializeField]
		private ComicsData              _endComics;
		[SerializeField]
		private DialogConfig            _endDialog                  = default;
		[SerializeField]
		private StationConfig[]         _availableStations;
		[SerializeField]
		private ThemeConfig             _themeConfig;

		[SerializeField, Reorderable]
		private CustomerConfig[]        _availableCustomers;
		/// <summary>
		/// Visitor pool for hard mode. The visitors spawned, score and time all come from whichever
		/// pool matches the current mode.
		/// </summary>
		[SerializeField, Reorderable]
		private CustomerConfig[]        _availableCustomersHardmode;

		[SerializeField]
		private float                   _levelTime;

		[SerializeField]
		private LevelView               _levelView                  = default;

		[SerializeField]
		private BestsellerItem[]        _bestsellers                = default;
		[SerializeField]
		private bool                    _isAdditionalChairBestseller = default;
		[SerializeField]
		private bool                    _isUpgradeChairBestseller    = default;
		[SerializeField]
		private bool                    _isHelperBestseller          = default;
		[SerializeField]
		private HelperConfig[]          _freeHelpers                 = default;

		/// <summary>
		/// Each chance is a 0–1 value exposed through a matching property whose name ends in
		/// Chance; Range only bounds the inspector slider.
		/// </summary>
		[Header("Random events")]
		[SerializeField] private AdditionalStationsUsingTypes _useAdditionalStations    = default;
		[SerializeField, Range(0, 1)] private float   _clientMoodUp                     = default;
		[SerializeField, Range(0, 1)] private float   _clientMoodDown                   = default;
		[SerializeField, Range(0, 1)] private float   _clientTipsUp                     = default;
		[SerializeField, Range(0, 1)] private float   _clientTipsDown                   = default;
		[SerializeField, Range(0, 1)] private float   _randomStationMalfunction          = default;
		[SerializeField, Range(0, 1)] private float   _animalsLocatedRandomly           = default;
		[SerializeField, Range(0, 1)] private float   _playerBuff                       = default;
		[SerializeField, Range(0, 1)] private float   _playerDebuff                     = default;
		[SerializeField, Range(0, 1)] private float   _clientMoodChangeSpeedIncreased   = default;
		[SerializeField, Range(0, 1)] private float   _clientMoodChangeSpeedDecreased   = default;
		[SerializeField, Range(0, 1)] private float   _randomAssistantGone              = default;
		[SerializeField, Range(0, 1)] private float   _customerNoWish                   = default;

		[Header("Reward values")]
		[SerializeField]
		private int							_normalPassReward = 150;
		[SerializeField]
		private int							_expertPassReward = 200;

		public string ID => _levelId;
		public string Name => _name;
		/// <summary>
		/// Re-checks the mode on every read; CalculateScores and CalculateTime make the same choice
		/// straight from the fields.
		/// </summary>
		public int CustomersCount => GameSettings.IsHardMode ? _customersHardcoreCount : _customersCount;
		public int SuspiciousAmount => _suspiciousAmount;
		public int VipsAmount => _vipsAmount;
		public IComicsData Comics => _comics;
		public IDialogConfig Dialog => _dialog;
		public IComicsData EndComics => _endComics;
		public IDialogConfig EndDialog => _endDialog;
		public IThemeConfig ThemeConfig => _themeConfig;
		public IStationConfig[] AvailableStations => _availableStations;
		/// <summary>
		/// Recomputed on every read, so the target follows the current mode and whichever
		/// GameConfig GameSettings holds at that moment.
		/// </summary>
		public int ScoreToPassLevel => CalculateScores(false, GameSettings.GameConfig);
		public int ScoreToPassExpertLevel => CalculateScores(true, GameSettings.GameConfig);
		public int NormalPassReward => _normalPassReward;
		public int ExpertPassReward => _expertPassReward;

		public AdditionalStationsUsingTypes UseAdditionalStations => _useAdditionalStations;
		public ICustomerConfig[] AvailableCustomers => GameSettings.IsHardMode ? _availableCustomersHardmode : _availableCustomers;
		public ILevelView LevelView => _levelView;

		public float ClientMoodUpChance => _clientMoodUp;
		public float ClientMoodDownChance => _clientMoodDown;
		public float ClientTipsUpChance => _clientTipsUp;
		public float ClientTipsDownChance => _clientTipsDown;
		public float StationMalfunctionChance => _randomStationMalfunction;
		public float AnimalsLocatedRandomlyChance => _animalsLocatedRandomly;
		public float PlayerBuffChance => _playerBuff;
		public float PlayerDebuffChance => _playerDebuff;
		public float ClientMoodChangeSpeedIncreasedChance => _clientMoodChangeSpeedIncreased;
		public float ClientMoodChangeSpeedDecreasedChance => _clientMoodChangeSpeedDecreased;
		public float AssistantGoneChance => _randomAssistantGone;
		public float CustomerNoWishChance => _customerNoWish;
		public float LevelTime => CalculateTime(GameSettings.GameConfig);
		public LevelTypes LevelType => _levelType;
		
		public bool IsAdditionalChairBestseller => _isAdditionalChairBestseller;
		public bool IsUpgradeChairBestseller => _isUpgradeChairBestseller;
		public bool IsHelperBestseller => _isHelperBestseller;
		public IHelperConfig[] FreeHelpers => _freeHelpers;

		/// <summary>
		/// Derives a score target from the active pool: average wishes per pool entry times
		/// ScoresPerStation, times one plus the average MediumScoreCoefficient, times the customer
		/// count and the mode's coefficient, rounded to the nearest ten. A null or empty pool gives
		/// 0.
		/// </summary>
		private int CalculateScores(bool isExpert, IGameConfig gameConfig) {
			var availableCustomers = GameSettings.IsHardMode ? _availableCustomersHardmode : _availableCustomers;
			var coefficient = GameSettings.IsHardMode
				? isExpert ? gameConfig.HardExpertScoresCoeff : gameConfig.HardPassScoresCoeff
				: isExpert ? gameConfig.ExpertScoresCoeff : gameConfig.PassScoresCoeff;
			var availableCustomersCount = GameSettings.IsHardMode ? _customersHardcoreCount : _customersCount;
			// An easy level leaves one customer out of the target, so 5 customers count as 4.
			if (_isEasyLevel) { availableCustomersCount--; }
			if (availableCustomers != null && availableCustomers.Length > 0) {
				var stationAmount	= 0;
				var moodWeight		= 0f;
				foreach (var customerConfig in availableCustomers) {
					// Null entries add nothing to the sums but still count in
					// availableCustomers.Length, so they pull both averages down.
					if (customerConfig != null) {
						stationAmount += customerConfig.WishIndexes.Length;
						moodWeight += customerConfig.MediumScoreCoefficient; }
				}
				// A bonus level treats each customer as having exactly one station, so the wish
				// average becomes 1, and it switches to the bonus coefficients.
				if (_levelType == LevelTypes.BONUS) {
					stationAmount = availableCustomers.Length;
					coefficient = GameSettings.IsHardMode
						? isExpert ? gameConfig.HardBonusExpertScoreCoeff : gameConfig.HardBonusPassScoresCoeff
						: isExpert ? gameConfig.BonusExpertScoreCoeff : gameConfig.BonusPassScoresCoeff;
				}
				// Dividing by 10, rounding and multiplying by 10 rounds to the nearest ten, with
				// RoundToInt sending an exact half to the even value. Example: 4 pool entries with
				// 10 wishes and mood coefficients summing to 2, ScoresPerStation 50, 5 customers,
				// coefficient 1: 10/4 = 2.5, × 50 = 125, × 1.5 = 187.5, × 5 = 937.5, /10 = 93.75,
				// which rounds to 94 and gives 940.
				var score = Mathf.RoundToInt(stationAmount / (availableCustomers.Length + .0f) * gameConfig.ScoresPerStation * (1 + moodWeight / availableCustomers.Length) * availableCustomersCount * coefficient / 10) * 10;
				return score;
			}
			return 0;
		}

		/// <summary>
		/// Estimates the level duration as the first-station time plus the per-station time for
		/// each further station of an average customer, multiplied by the customer count. A null or
		/// empty pool gives 60.
		/// </summary>
		private float CalculateTime(IGameConfig gameConfig) {
			var availableCustomers = GameSettings.IsHardMode ? _availableCustomersHardmode : _availableCustomers;
			var availableCustomersCount = GameSettings.IsHardMode ? _customersHardcoreCount : _customersCount;
			if (availableCustomers != null && availableCustomers.Length > 0) {
				var stationAmount = 0;
				if (_levelType == LevelTypes.BONUS) {
					stationAmount = availableCustomers.Length;
				} else {
					foreach (var customerConfig in availableCustomers) {
						if (customerConfig != null) {
							stationAmount += customerConfig.WishIndexes.Length;
						}
					}
				}
				// stationAmount / Length is integer division and truncates. Example: 10 wishes
				// over 4 entries gives 2, so with the default times and 5 customers the result is
				// (5 + (2 − 1) × 2.5) × 5 = 37.5. A bonus level's average is 1, which leaves 5 × 5
				// = 25.
				var timer = (gameConfig.CustomerTimeForFirstStation +
				             (stationAmount / availableCustomers.Length - 1) *
				             gameConfig.CustomerTimePerStation) * availableCustomersCount;
				return timer;
			}
			return 60;
		}

		/// <summary>
		/// True only when some entry pairs this same station instance with this exact state. A null
		/// list gives false, and the same station in a different state does not match.
		/// </summary>
		public bool IsBestseller(IStationConfig stationConfig, LevelObjectState levelObjectState) {
			if (_bestsellers != null) {
				return _bestsellers.Any(x => x.StationConfig == stationConfig && x.State == levelObjectState);
			}
			return false;
		}

		/// <summary>
		/// One station-and-state pair marked as a bestseller, filled in through the inspector.
		/// </summary>
		[Serializable]
		private struct BestsellerItem {
			public StationConfig StationConfig;
			public LevelObjectState State;
		}
	}
}
