/*
 * Shows the level score as a fill bar with silver and gold goal markers. Init builds the scale
 * from the config and places the markers, and SetValue then updates the number and the fill.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ContactZoo.Configs;

namespace ContactZoo.UI
{
    public class ScoreSlider : MonoBehaviour
    {
        [SerializeField]
        private Slider _slider;
        [SerializeField]
        private TextMeshProUGUI _scoreText;
        [SerializeField]
        private RectTransform _silverGoalImage;
        [SerializeField]
        private TextMeshProUGUI _silverGoalText;
        [SerializeField]
        private RectTransform _goldGoalImage;
        [SerializeField]
        private TextMeshProUGUI _goldGoalText;
        [SerializeField]
        private RectTransform _goalPanel;

        public Slider SliderComponent
        {
            get
            {
                return _slider;
            }
        }

        public float MaxScore { get; private set; }

        public void Init(ILevelConfig levelConfig)
        {
            // the expert score is 90% of the max score
            MaxScore = levelConfig.ScoreToPassExpertLevel / 0.9f;
            // Each marker sits at its share of MaxScore across the goal panel's width. Example: an
            // expert score of 900 gives a MaxScore of 1000, so a pass score of 600 sits at 60% and
            // gold always sits at 90%. The expert score must be non-zero.
            float maxWidth = _goalPanel.sizeDelta.x;

            _silverGoalText.SetText(levelConfig.ScoreToPassLevel.ToString());
            _goldGoalText.SetText(levelConfig.ScoreToPassExpertLevel.ToString());

            _silverGoalImage.anchoredPosition = new Vector2(maxWidth * levelConfig.ScoreToPassLevel / MaxScore, 0);
            _goldGoalImage.anchoredPosition = new Vector2(maxWidth * levelConfig.ScoreToPassExpertLevel / MaxScore, 0);

            _scoreText.text = "0";
            _slider.value = 0f;
        }

        public void SetValue(int score)
        {
            _scoreText.SetText(score.ToString());
            // Relies on the slider's 0 to 1 range: 500 out of 1000 fills half, and the Slider
            // clamps scores above MaxScore.
            _slider.value = score / MaxScore;
        }
    }
}
