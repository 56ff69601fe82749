/*
 * Popup that shows the saved result of an already played level. Init fills the score slider, mood
 * counters, leave and waiting counters and money texts from the LevelSave, rewires the replay
 * button and shows the panel. The close button and the background both hide it. The score is set
 * at once, with no count-up.
 */
using System.Collections.Generic;
using ContactZoo.Configs;
using ContactZoo.Dialogs;
using ContactZoo.Saving;
using ContactZoo.Sound;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.UI
{
    public class LevelResultsPanel : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _headerText;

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
        private Button _closeButton;

        [SerializeField]
        private Button _replayButton;

        [SerializeField]
        private Button _background;

        private void Awake()
        {
            // Wired once in Awake because these handlers never change, while the replay button is
            // rewired on each Init.
            _closeButton.onClick.AddListener(OnClose);
            _background.onClick.AddListener(OnClose);
        }

        public void Init(ILevelConfig levelConfig, LevelSave save)
        {
            _scoreSlider.Init(levelConfig);
            SettingScores(save.Score);
            foreach (var counter in _emotionCounters)
            {
                // Moods missing from the save show 0 instead of keeping an earlier value.
                counter.SetScore(save.CustomersServed.ContainsKey(counter.Mood) ? save.CustomersServed[counter.Mood] : 0);
            }
            _leaveCounter.SetScore(save.CustomersLeft);
            _awaitersCounter.SetScore(save.CustomersWait);
            _moneyForLevelText.SetText(save.MoneyForPassing.ToString());
            _moneyForComboText.SetText(save.MoneyForCombo.ToString());
            _bonusMoneyText.SetText(save.BonusMoney.ToString());
            // The total is summed here from the three saved parts rather than read from the save.
            _totalMoneyText.SetText((save.MoneyForPassing + save.MoneyForCombo + save.BonusMoney).ToString());
            _replayButton.onClick.RemoveAllListeners();
            _replayButton.onClick.AddListener(() => {
                // Replay first selects this panel's level, loads the gameplay music bank, then
                // loads the game scene. Once the scene has loaded, the menu music stops, the menu
                // bank is unloaded and the gameplay and minigame sound banks are loaded.
                GameSettings.SetLevel(levelConfig);
                GlobalSingleton<WwiseAudioLoaderService>.Instance.LoadBank("MusicGameplay");
                GameSettings.SceneLoadManager.LoadGameScene(() => {
                    GlobalSingleton<WwiseAudioControlService>.Instance.StopMusicEvent(GameSettings.GameConfig.MenuMusic);
                    GlobalSingleton<WwiseAudioLoaderService>.Instance.UnloadBank("MusicMenu");
                    GlobalSingleton<WwiseAudioLoaderService>.Instance.LoadBank("GameplaySounds");
                    GlobalSingleton<WwiseAudioLoaderService>.Instance.LoadBank("MinigameSounds");
                });
            });
            gameObject.SetActive(true);
        }

        private void OnClose()
        {
            gameObject.SetActive(false);
        }

        private void SettingScores(int scores)
        {
            _scoreSlider.SetValue(scores);
        }
    }
}
