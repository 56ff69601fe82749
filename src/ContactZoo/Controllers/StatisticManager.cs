/*
 * Tallies one level's results: score, per-mood customer counts, leaves, awaiters, combos and bonus
 * money. Events fire when the score or bonus money change. SetMoneyForLevel fixes the pass reward
 * once, and TotalMoney adds it to combo and bonus money.
 */
using System.Collections.Generic;
using ContactZoo.Characters;
using ContactZoo.Configs;
using ContactZoo.Level;
using UnityEngine;

namespace ContactZoo.Controllers
{
	public class StatisticManager
	{
		public event OnScoreChangeHandler OnScoreChange;
		public event OnScoreChangeHandler OnMoneyChange;
		public int Score { get; private set; }
		public Dictionary<CustomerMood, int> CustomersCount { get; private set; }
		public int MoneyForLevel { get; private set; }
		public int Combos { get; private set; }
		public int BonusMoney { get; private set; }
		public int ComboMoney { get { return Combos * GameSettings.GameConfig.MoneyForCombo; } }
		public int TotalMoney { get { return MoneyForLevel + ComboMoney + BonusMoney; } }

		public int LeaveCount { get; private set; }
		public int AwaitersCount { get; private set; }

		/// <summary>
		/// The player's money coefficient plus one, used as a multiplier on the pass reward.
		/// </summary>
		private float _moneyCoefficient;
		private ILevelConfig _levelConfig;

		public StatisticManager(ICharacterStats playerStats, ILevelConfig levelConfig)
		{
			_moneyCoefficient = playerStats.MoneyCoefficient + 1f;
			_levelConfig = levelConfig;
			Reset();
		}

		/// <summary>
		/// All four moods are seeded with zero so AddCustomerCount can increment any of them
		/// directly.
		/// </summary>
		public void Reset()
		{
			Score = 0;
			CustomersCount = new Dictionary<CustomerMood, int>();
			CustomersCount.Add(CustomerMood.BAD, 0);
			CustomersCount.Add(CustomerMood.GOOD, 0);
			CustomersCount.Add(CustomerMood.MEDIUM, 0);
			CustomersCount.Add(CustomerMood.PERFECT, 0);
			MoneyForLevel = 0;
			Combos = 0;
			BonusMoney = 0;
			LeaveCount = 0;
			AwaitersCount = 0;
		}

		/// <summary>
		/// The expert threshold is checked first, then the normal one; below both, the reward is 0.
		/// The reward is scaled and rounded, so a coefficient of 0.25 turns 100 into 125.
		/// </summary>
		public void SetMoneyForLevel()
		{
			int levelMoney = 0;
			if (Score >= _levelConfig.ScoreToPassExpertLevel)
			{
				levelMoney = _levelConfig.ExpertPassReward;
			}
			else if (Score >= _levelConfig.ScoreToPassLevel)
			{
				levelMoney = _levelConfig.NormalPassReward;
			}
			MoneyForLevel = Mathf.RoundToInt(levelMoney * _moneyCoefficient);
		}

		public void AddScore(int score)
		{
			Score += score;
			if (OnScoreChange != null)
				OnScoreChange(Score);
		}

		public void AddCombo()
		{
			Combos++;
		}

		public void AddBonusMoney(int money)
		{
			BonusMoney += money;
			// Listeners receive the bonus money total, not the amount just added.
			if (OnMoneyChange != null)
				OnMoneyChange(BonusMoney);
		}

		public void AddLeaveCount()
		{
			LeaveCount++;
		}

		public void AddAwaitersCount()
		{
			AwaitersCount++;
		}

		public void AddCustomerCount(CustomerMood mood)
		{
			CustomersCount[mood]++;
		}
	}
}
