/*
 * Shop panel for four player upgrades: walk speed, mood, money and service. Init stores the
 * PlayerStats, sets each button's price and click handler, and runs CheckButtons. CheckButtons
 * also runs whenever the panel is shown and after every purchase, so affordability and max-level
 * states follow the player's money. Speed is priced per level from a table, and its button moves
 * to the anchor for the current level. The other three upgrades each use one flat price. A
 * purchase charges BaseLevelController, raises the stat by one, refreshes the buttons and plays
 * the upgrade sound.
 */
using ContactZoo.Controllers;
using ContactZoo.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.UI
{
	public class CharacterUpgradePanel : ZooPanel
	{
		[SerializeField] private Slider _speedSlider;

		[SerializeField] private CharacterUpgradeButton _speedButton;

		[SerializeField] private CharacterUpgradeButton _moodButton;

		[SerializeField] private CharacterUpgradeButton _moneyButton;

		[SerializeField] private CharacterUpgradeButton _serviceButton;

		[SerializeField] private RectTransform[] _speedAnchors;
		
		private PlayerStats _playerStats;

		public void Init(PlayerStats stats)
		{
			_playerStats = stats;
			// Each Init call adds another set of click listeners.
			SetupButtons();
			CheckButtons();
		}

		public override void Toggle(bool show)
		{
			base.Toggle(show);
			if (show)
			{
				CheckButtons();
			}
		}

		private void SetupButtons()
		{
			//speed
			if (!_playerStats.IsWalkLevelMax)
			{
				// The price table is indexed by the current walk level, so level 0 shows
				// UpgradeSpeedPrices[0]; at max level the lookup is skipped and 0 is shown.
				_speedButton.Init(GameSettings.GameConfig.UpgradeSpeedPrices[_playerStats.WalkLevel]);
			}
			else
			{
				_speedButton.Init(0);
			}

			//mood
			_moodButton.Init(GameSettings.GameConfig.UpgradeMoodPrice);
			_moneyButton.Init(GameSettings.GameConfig.UpgradeMoneyPrice);
			_serviceButton.Init(GameSettings.GameConfig.UpgradeServicePrice);
			SetAnchorsForSpeed();
			_speedButton.Button.onClick.AddListener(AddSpeedLevel);
			_moodButton.Button.onClick.AddListener(AddMoodLevel);
			_moneyButton.Button.onClick.AddListener(AddMoneyLevel);
			_serviceButton.Button.onClick.AddListener(AddServiceLevel);
		}

		private void SetAnchorsForSpeed()
		{
			if (_speedAnchors != null && _speedAnchors.Length > 0)
			{
				// Levels past the last anchor stay on it. For example, with 3 anchors, walk level
				// 5 uses anchor index 2.
				var currentIndex = Mathf.Clamp(_playerStats.WalkLevel, 0, _speedAnchors.Length - 1);
				_speedButton.transform.SetParent(_speedAnchors[currentIndex]);
				// SetParent keeps the world position by default, so the local position is zeroed
				// to snap the button onto the anchor.
				_speedButton.transform.localPosition = Vector2.zero;
			}
		}

		private void AddSpeedLevel()
		{
			// The price is read before the level is raised, so buying from level 1 charges
			// UpgradeSpeedPrices[1].
			Singleton<BaseLevelController>.Instance.Buy(GameSettings.GameConfig.UpgradeSpeedPrices[_playerStats.WalkLevel]);
			_playerStats.SetWalkLevel(_playerStats.WalkLevel + 1);
			if (!_playerStats.IsWalkLevelMax)
			{
				// The label shows the price of the next level.
				_speedButton.Init(GameSettings.GameConfig.UpgradeSpeedPrices[_playerStats.WalkLevel]);
			}
			CheckButtons();
			// Recomputed after the level rises so that the button moves to the next level's
			// anchor.
			SetAnchorsForSpeed();
			GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_Upgrade");
		}

		private void AddMoneyLevel()
		{
			Singleton<BaseLevelController>.Instance.Buy(GameSettings.GameConfig.UpgradeMoneyPrice);
			_playerStats.SetMoneyLevel(_playerStats.MoneyLevel + 1);
			CheckButtons();
			GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_Upgrade");
		}
		
		private void AddServiceLevel()
		{
			Singleton<BaseLevelController>.Instance.Buy(GameSettings.GameConfig.UpgradeServicePrice);
			_playerStats.SetServiceLevel(_playerStats.ServiceLevel + 1);
			CheckButtons();
			GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_Upgrade");
		}

		private void AddMoodLevel()
		{
			Singleton<BaseLevelController>.Instance.Buy(GameSettings.GameConfig.UpgradeMoodPrice);
			_playerStats.SetMoodLevel(_playerStats.MoodLevel + 1);
			CheckButtons();
			GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_Upgrade");
		}

		/// <summary>
		/// Greys out the buttons the player cannot afford and turns the affordable ones back on.
		/// </summary>
		private void CheckButtons()
		{
			// The slider is set to the raw walk level, not to a normalized value.
			_speedSlider.value = _playerStats.WalkLevel;
			if (_playerStats.IsWalkLevelMax)
			{
				_speedButton.SetMaxLevel();
			}
			else
			{
				// A price equal to the current money still enables the button.
				_speedButton.Button.interactable = GameSettings.GameConfig.UpgradeSpeedPrices[_playerStats.WalkLevel] <= Singleton<BaseLevelController>.Instance.PlayerMoney;
			}

			if (_playerStats.IsMoodLevelMax)
			{
				_moodButton.SetMaxLevel();
			}
			else
			{
				_moodButton.Button.interactable = GameSettings.GameConfig.UpgradeMoodPrice <= Singleton<BaseLevelController>.Instance.PlayerMoney;
			}

			if (_playerStats.IsMoneyLevelMax)
			{
				_moneyButton.SetMaxLevel();
			}
			else
			{
				_moneyButton.Button.interactable = GameSettings.GameConfig.UpgradeMoneyPrice <= Singleton<BaseLevelController>.Instance.PlayerMoney;
			}

			if (_playerStats.IsServiceLevelMax)
			{
				_serviceButton.SetMaxLevel();
			}
			else
			{
				_serviceButton.Button.interactable = GameSettings.GameConfig.UpgradeServicePrice <= Singleton<BaseLevelController>.Instance.PlayerMoney;
			}
		}
	}
}
