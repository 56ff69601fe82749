/*
 * End-of-level results screen filled from a level controller's statistics. Init sets the mood,
 * leave and waiting counters and the money texts directly. It also starts a coroutine that counts
 * the score slider up with a counting sound, then halves the music for four seconds while the end
 * sound plays, along with the lose sound if the score missed the pass mark. The replay button
 * stops those sounds, restores the saved music level and reloads the game scene.
 */
using System.Collections;
using System.Collections.Generic;
using ContactZoo.Controllers;
using ContactZoo.Saving;
using ContactZoo.Sound;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.UI
{
	public class FinishPanel : MonoBehaviour
	{
		private const float BASE_SCORE_TIME = 2f;

		[SerializeField]
		private ScoreSlider _scoreSlider;

		[SerializeField]
		private List<EmotionCounter> _emotionCounters;

		[SerializeField]
		private ScoreCounter _leaveCounter;

		[SerializeField]
		private ScoreCounter _awaitersCounter;

		[Header("Money Results")]
		[SerializeField]
		private TextMeshProUGUI _moneyForLevelText;

		[SerializeField]
		private TextMeshProUGUI _moneyForComboText;

		[SerializeField]
		private TextMeshProUGUI _bonusMoneyText;

		[SerializeField]
		private TextMeshProUGUI _totalMoneyText;
		
		[Header("Buttons")]
		[SerializeField]
		private Button _continueButton;

		[SerializeField]
		private Button _replayButton;

		private IEnumerator _settingScoreCoroutine;

		public Button ContinueButton
		{
			get
			{
				return _continueButton;
			}
		}

		public void Init(ILevelController levelController)
		{
			_scoreSlider.Init(levelController.Config);
			// Stops an earlier count-up so that two coroutines never drive the slider at once.
			if (_settingScoreCoroutine != null)
			{
				StopCoroutine(_settingScoreCoroutine);
			}

			_settingScoreCoroutine = SettingScoresCoroutine(levelController.StatisticManager.Score);
			StartCoroutine(_settingScoreCoroutine);
			foreach (var counter in _emotionCounters)
			{
				// Moods with no entry in the statistics leave their counter unchanged.
				if (levelController.StatisticManager.CustomersCount.ContainsKey(counter.Mood))
				{
					counter.SetScore(levelController.StatisticManager.CustomersCount[counter.Mood]);
				}
			}
			_leaveCounter.SetScore(levelController.StatisticManager.LeaveCount);
			_awaitersCounter.SetScore(levelController.StatisticManager.AwaitersCount);
			_moneyForLevelText.SetText(levelController.StatisticManager.MoneyForLevel.ToString());
			_moneyForComboText.SetText(levelController.StatisticManager.ComboMoney.ToString());
			_bonusMoneyText.SetText(levelController.StatisticManager.BonusMoney.ToString());
			_totalMoneyText.SetText(levelController.StatisticManager.TotalMoney.ToString());
			// Clearing first keeps a single replay handler when Init runs again.
			_replayButton.onClick.RemoveAllListeners();
			_replayButton.onClick.AddListener(() =>
			{
				GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Stop_ScoreCalc");
				GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Stop_Fireworks");
				GlobalSingleton<WwiseAudioControlService>.Instance.SetFloatValue("MusicLevel",
					SaveManager.Instance.SaveData.IsMusicActive ? SaveManager.Instance.SaveData.MusicValue : 0);
				GameSettings.SceneLoadManager.LoadGameScene(null);
			});
		}

		private IEnumerator SettingScoresCoroutine(int scores)
		{
			// The duration scales with the score's share of the slider maximum: a score of half
			// MaxScore counts up over 1 second.
			var timeToScore = BASE_SCORE_TIME * scores / _scoreSlider.MaxScore;
			var currentTime = 0f;
			// The per-frame increment comes from the current frame time. For example, 300 points
			// over 1.5 s at 0.02 s per frame gives 300/75 = 4 per frame; a result that rounds to 0
			// is raised to 1.
			var stepToScore = Mathf.RoundToInt(scores / (timeToScore / Time.deltaTime));
			var currentScore = 0;
			if (stepToScore <= 0)
			{
				stepToScore = 1;
			}

			GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_ScoreCalc");

			// The loop ends on whichever comes first, elapsed time or reaching the score. The last
			// step can pass the target, so the exact score is set afterwards.
			while (currentTime < timeToScore && currentScore < scores)
			{
				currentTime += Time.deltaTime;
				currentScore += stepToScore;
				_scoreSlider.SetValue(currentScore);
				yield return null;
			}

			GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Stop_ScoreCalc");
			GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_ScoreEnd");
			_scoreSlider.SetValue(scores);
			yield return new WaitForSeconds(0.5f);
			// The volume is 0 when music is disabled in the save, and the saved value otherwise.
			float currentMusicVolume = SaveManager.Instance.SaveData.IsMusicActive ? SaveManager.Instance.SaveData.MusicValue : 0;
			GlobalSingleton<WwiseAudioControlService>.Instance.SetFloatValue("MusicLevel", currentMusicVolume / 2);
			if (scores < GameSettings.CurrentLevel.ScoreToPassLevel)
			{
				GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_LoseLevel");
			}
			yield return new WaitForSeconds(4f);
			GlobalSingleton<WwiseAudioControlService>.Instance.SetFloatValue("MusicLevel", currentMusicVolume);
		}
	}
}
