/*
 * Gathers the game-wide tuning values in one ScriptableObject asset: customer waiting and service
 * times, mood multipliers, combo, queue and score limits, prices, suspicious-customer chances,
 * level bonuses, music, score coefficients for normal, hard and bonus levels, spawn intervals,
 * hints and the language. Nearly every member is a read-only pass-through of a serialized field,
 * and GetMoodTime and GetLocalization are the only methods that compute anything. LevelConfig
 * reads the score and customer-time values from here when it derives pass scores and level time,
 * so changing them shifts every level's targets. LevelBonusConfig is a plain serializable record
 * of per-bonus value bounds.
 */
using ContactZoo.Characters;
using ContactZoo.Controllers;
using ContactZoo.Level;
using ContactZoo.Minigames;
using ContactZoo.Sound;
using System;
using UnityEngine;

namespace ContactZoo.Configs {
	[CreateAssetMenu(menuName = "Contact Zoo/Game Config")]
	public class GameConfig : ScriptableObject, IGameConfig {
		[SerializeField] private bool _isCollectorsEdition             = default;
		[SerializeField] private float _baseWaitingTime                = 17f;
		[SerializeField] private float _baseWaitingTimeVIP             = 10f;
		[SerializeField] private float _baseTableServiceTime           = 5f;
		[SerializeField] private float _baseFigureOutWishTime          = 3f;
		/// <summary>
		/// These scale the base waiting time for each customer mood in GetMoodTime; with the
		/// defaults, perfect and good moods keep the base time and medium and bad moods double it.
		/// </summary>
		[SerializeField] private float _perfectMoodMultiplier         = 1f;
		[SerializeField] private float _goodMoodMultiplier            = 1f;
		[SerializeField] private float _mediumMoodMultiplier          = 2f;
		[SerializeField] private float _badMoodMultiplier             = 2f;
		[SerializeField] private float _waitTimeBeforeLeave            = 5f;
		[SerializeField] private int   _maxCombo                       = 3;
		[SerializeField] private int   _maxTableQueue                  = 5;
		[SerializeField] private int   _scoresPerStation               = 50;
		[SerializeField] private int   _moneyForCombo                  = 10;
		[SerializeField] private int   _chairPrice                     = 300;
		[SerializeField] private int   _chairUpgradePrice              = 300;
		[SerializeField] private float _chairMoodCoefficient           = 0.5f;
		[SerializeField] private HelperConfig[] _helpers               = default;
		[SerializeField] private float _suspiciousSuccessChance        = 0.1f;
		[SerializeField] private int _maxSuspiciousOnScene             = 1;
		[SerializeField] private int _maxChairsForSuspiciousBoost      = 1;
		/// <summary>
		/// Range only bounds the inspector slider; a value written in the asset file or set from
		/// code is not clamped here.
		/// </summary>
		[SerializeField, Range(0f, 1f)] private float _suspiciousBaseChance   = 0.5f;
		[SerializeField, Range(0f, .5f)] private float _suspiciousBoost       = 0.1f;
		[SerializeField] private LevelBonusConfig[] _levelBonuses           = default;
		[SerializeField] private float _bonusPeriod                    = 10f;
		[SerializeField] private MonoBehaviour[] _singletones = default;

		[SerializeField] private MusicConfig _menuMusic = default;
		[SerializeField] private MusicConfig _cutSceneMusic = default;

		// Level way configs
		[SerializeField] private float _customerTimeForFirstStation    = 5f;
		/// <summary>
		/// Together with the first-station time this sets LevelConfig's level time: an average
		/// customer costs the first-station time plus this amount for each further station, and
		/// that total is multiplied by the customer count.
		/// </summary>
		[SerializeField] private float _customerTimePerStation         = 2.5f;
		/// <summary>
		/// LevelConfig multiplies its pass and expert score targets by these; the hard-mode pair
		/// replaces them when hard mode is on, and the bonus pairs replace both for bonus-type
		/// levels.
		/// </summary>
		[SerializeField] private float _expertScoresCoeff              = 1f;
		[SerializeField] private float _passScoresCoeff                = 1f;
		[SerializeField] private float _hardmodeExpertScoresCoeff      = 1f;
		[SerializeField] private float _hardmodePassScoresCoeff        = 1f;
		[SerializeField] private float _bonusPassScoresCoeff           = 1f;
		[SerializeField] private float _bonusExpertScoresCoeff         = 1f;
		[SerializeField] private float _hardmodeBonusPassScoresCoeff   = 1f;
		[SerializeField] private float _hardmodeBonusExpertScoresCoeff = 1f;

		// Bonus settings
		[SerializeField] private float _maxSpeedWithBonus = 5;

		// Gameplay configs
		[SerializeField] private float _charClickCooldownTime = 1f;
		[SerializeField] private float _serviceSecondsPerClick = 1f;

		// Upgrade prices
		[SerializeField] private int[] _upgradeSpeedPrices = new[] { 300, 300, 300 };
		[SerializeField] private int _upgradeMoodPrice = 300;
		[SerializeField] private int _upgradeMoneyPrice = 300;
		[SerializeField] private int _upgradeServicePrice = 300;

		// Customer flow speed configs
		[SerializeField] private float _generationTime     = 3f;
		[SerializeField] private float _generationTimeBusy = 5f;
		[SerializeField] private float _generationTimeAllBusy = 7f;

		[SerializeField] private string[] _hints = default;

		/// <summary>
		/// Read only by GetLocalization, which turns it into a language name string.
		/// </summary>
		[SerializeField] private SystemLanguage _language = SystemLanguage.English;

		public bool IsCollectorsEdition => _isCollectorsEdition;
		public float BaseWaitingTime => _baseWaitingTime;
		public float BaseWaitingTimeVIP => _baseWaitingTimeVIP;
		public float WaitTimeBeforeLeave => _waitTimeBeforeLeave;
		public float BaseTableServiceTime => _baseTableServiceTime;
		public int MaxCombo => _maxCombo;
		public int MaxTableQueue => _maxTableQueue;
		public int ScoresPerStation => _scoresPerStation;
		public int MoneyForCombo => _moneyForCombo;
		public int ChairPrice => _chairPrice;
		public int ChairUpgradePrice => _chairUpgradePrice;
		public float ChairMoodCoefficient => _chairMoodCoefficient;
		public IHelperConfig[] HelperConfigs => _helpers;
		public MonoBehaviour[] Singletones => _singletones;
		public float SuspiciousSuccessChance => _suspiciousSuccessChance;
		public float BaseFigureOutWishTime => _baseFigureOutWishTime;
		public int MaxSuspiciousOnScene => _maxSuspiciousOnScene;
		public float SuspiciousBaseChance => _suspiciousBaseChance;
		public float SuspiciousBoost => _suspiciousBoost;
		public int MaxChairsForSuspiciousBoost => _maxChairsForSuspiciousBoost;
		public LevelBonusConfig[] LevelBonuses => _levelBonuses;
		public float BonusPeriod => _bonusPeriod;
		public MusicConfig MenuMusic => _menuMusic;
		public MusicConfig CutSceneMusic => _cutSceneMusic;
		public float MaxSpeedWithBonus => _maxSpeedWithBonus;
		public float CharClickCooldownTime => _charClickCooldownTime;
		public float ServiceSecondsPerClick => _serviceSecondsPerClick;
		public int[] UpgradeSpeedPrices => _upgradeSpeedPrices;
		public int UpgradeMoodPrice => _upgradeMoodPrice;
		public int UpgradeMoneyPrice => _upgradeMoneyPrice;
		public int UpgradeServicePrice => _upgradeServicePrice;
		public float CustomerTimeForFirstStation => _customerTimeForFirstStation;
		public float CustomerTimePerStation => _customerTimePerStation;
		public float ExpertScoresCoeff => _expertScoresCoeff;
		public float PassScoresCoeff => _passScoresCoeff;
		public float HardExpertScoresCoeff => _hardmodeExpertScoresCoeff;
		public float HardPassScoresCoeff => _hardmodePassScoresCoeff;
		public float BonusPassScoresCoeff => _bonusPassScoresCoeff;
		public float BonusExpertScoreCoeff => _bonusExpertScoresCoeff;
		public float HardBonusPassScoresCoeff => _hardmodeBonusPassScoresCoeff;
		public float HardBonusExpertScoreCoeff => _hardmodeBonusExpertScoresCoeff;
		public float GenerationTime => _generationTime;
		public float GenerationTimeBusy => _generationTimeBusy;
		public float GenerationTimeAllBusy => _generationTimeAllBusy;
		public string[] Hints => _hints;

		/// <summary>
		/// Picks the VIP or regular base waiting time and multiplies it by the multiplier for the
		/// given mood. With the defaults, a VIP in a bad mood gets 10 × 2 = 20, and a regular
		/// customer in a perfect mood gets 17 × 1 = 17. Any mood value outside the four handled
		/// cases yields 0.
		/// </summary>
		public float GetMoodTime(CustomerMood mood, bool isVip) {
			float baseTime = isVip ? _baseWaitingTimeVIP : _baseWaitingTime;

			switch (mood) {
				case CustomerMood.BAD : return baseTime * _badMoodMultiplier;
				case CustomerMood.GOOD : return baseTime * _goodMoodMultiplier;
				case CustomerMood.MEDIUM : return baseTime * _mediumMoodMultiplier;
				case CustomerMood.PERFECT : return baseTime * _perfectMoodMultiplier;
				default: return 0f;
			}
		}

		/// <summary>
		/// Maps the configured language to a name string: Russian gives "Russian", and English or
		/// any other language falls back to "English".
		/// </summary>
		public string GetLocalization() {
			switch (_language) {
				case SystemLanguage.Russian : return "Russian";
				case SystemLanguage.English : return "English";
				default: return "English";
			}
		}
	}

	/// <summary>
	/// Plain serializable record, edited inline in the GameConfig inspector, pairing a LevelBonus
	/// with float and int min/max bounds and a MaxOnScene limit; the type only stores these values.
	/// </summary>
	[Serializable]
	public class LevelBonusConfig {
		public LevelBonus   Bonus;
		public float        MinFloatValue;
		public float        MaxFloatValue;
		public int          MinIntValue;
		public int          MaxIntValue;
		public int          MaxOnScene;
	}
}
