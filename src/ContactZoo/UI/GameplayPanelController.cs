/*
 * In-level HUD. Init points the score slider at the level config, subscribes it to score changes
 * and the gold text to money changes, and shows the current money at once. OnDestroy removes both
 * subscriptions so the level controller stops calling into destroyed UI.
 */
using ContactZoo.Controllers;
using ContactZoo.Saving;
using UnityEngine;
using TMPro;

namespace ContactZoo.UI
{
	public class GameplayPanelController : MonoBehaviour
	{
		[SerializeField]
		private GameTimeSlider _timeSlider;	
		
		[SerializeField]
		private ScoreSlider _scoreSlider;

		[SerializeField]
		private TextMeshProUGUI _goldText;

		private ILevelController _levelController;

		public GameTimeSlider TimeSlider => _timeSlider;

		public void Init(ILevelController levelController)
		{
			_levelController = levelController;
			_scoreSlider.Init(levelController.Config);
			levelController.StatisticManager.OnScoreChange += _scoreSlider.SetValue;
			levelController.OnMoneyChange += SetMoney;
			SetMoney();
		}

		private void SetMoney()
		{
			_goldText.SetText(_levelController.PlayerMoney.ToString());
		}
		
		private void OnDestroy()
		{
			_levelController.StatisticManager.OnScoreChange -= _scoreSlider.SetValue;
			_levelController.OnMoneyChange -= SetMoney;
		}
	}
}
