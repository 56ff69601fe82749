/*
 * Runs a timing minigame. A slider sweeps from its minimum to its maximum and back in a loop, and
 * an arrow turns with the slider's value. Tapping the wombat button stops both sweep coroutines
 * and grades how close the absolute slider value is to zero. Upgraded mode swaps in its own
 * thresholds and slider background. OnGameStart resets the slider, restarts the sweep and rebinds
 * one click listener.
 */
using System.Collections;
using ContactZoo.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.Minigames
{
    public class WeightPanel : MinigamePanel
    {
        #region Constants

        /// <summary>
        /// The arrow's z angle is the slider value times this constant; a value of 0.5 turns it
        /// 42.5 degrees.
        /// </summary>
        private const float MAX_WEIGHT_ARROW_ANGLE = 85f;

        #endregion

        [SerializeField] private Slider _slider;
        [SerializeField] private Button _wombatButton;
        [SerializeField] private RectTransform _weightArrow;
        [SerializeField] private Image _sliderBackground;
        [SerializeField] private float _arrowSpeed = 1f;
        [SerializeField] private float _wombatMinPosition;
        [SerializeField] private float _wombatMaxPosition;

        [Header("Regular values")] [SerializeField]
        private float _maxGoodValue;

        [SerializeField] private float _maxMediumValue;

        [Header("Upgraded values")] [SerializeField]
        private float _upgradedMaxGoodValue = 0.5f;

        [SerializeField] private float _upgradedMaxMediumValue = 1f;
        [SerializeField] private Sprite _upgradedSliderImage;

        private IEnumerator _sliderCoroutine;
        private RectTransform _buttonRectTransform;
        private float _wombatThreshold;
        private IEnumerator _movingRoutine;

        protected override string GameName
        {
            get { return "WeightGame"; }
        }

        public override void OnGameStart()
        {
            _wombatThreshold = _wombatMaxPosition - _wombatMinPosition;
            if (_sliderCoroutine != null)
            {
                StopCoroutine(_sliderCoroutine);
            }

            if (_buttonRectTransform == null)
            {
                _buttonRectTransform = _wombatButton.GetComponent<RectTransform>();
            }

            if (_isUpgraded)
            {
                // These assignments overwrite the regular thresholds on this instance. Later
                // starts keep the upgraded values.
                _maxGoodValue = _upgradedMaxGoodValue;
                _maxMediumValue = _upgradedMaxMediumValue;
                _sliderBackground.sprite = _upgradedSliderImage;
            }

            _slider.value = _slider.minValue;
            _sliderCoroutine = UpsideDownCoroutine(_arrowSpeed);
            StartCoroutine(_sliderCoroutine);
            // Removing the old listeners first keeps a single OnWombatClick binding across
            // restarts.
            _wombatButton.onClick.RemoveAllListeners();
            _wombatButton.onClick.AddListener(OnWombatClick);
        }

        private IEnumerator UpsideDownCoroutine(float speed)
        {
            // Duration of one half sweep. A slider from 0 to 1 at speed 1 takes 0.5 s each way, so
            // a full cycle takes 1 s.
            float time = (_slider.maxValue - _slider.minValue) / (2 * speed);
            GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_Weight");
            while (true)
            {
                // Each half sweep runs as its own coroutine. Keeping it in _movingRoutine lets the
                // click stop it, because stopping _sliderCoroutine alone would leave it running.
                _movingRoutine = MoveSlider(_slider.minValue, _slider.maxValue, time);
                yield return StartCoroutine(_movingRoutine);
                _movingRoutine = MoveSlider(_slider.maxValue, _slider.minValue, time);
                yield return StartCoroutine(_movingRoutine);
            }
        }

        private IEnumerator MoveSlider(float startValue, float endValue, float time)
        {
            float currentTime = 0f;
            while (currentTime < time)
            {
                currentTime += Time.deltaTime;
                // Mathf.Lerp clamps its fraction to 1, so the final step lands exactly on endValue
                // even when currentTime overshoots.
                _slider.value = Mathf.Lerp(startValue, endValue, currentTime / time);
                _weightArrow.localRotation = Quaternion.Euler(0f, 0f, _slider.value * MAX_WEIGHT_ARROW_ANGLE);
                yield return null;
            }
        }

        private void OnWombatClick()
        {
            // Abs grades negative and positive values alike; -0.3 and 0.3 both compare 0.3 against
            // the thresholds. The comparisons are strict, so a value exactly equal to
            // _maxGoodValue counts as MEDIUM.
            float positionPercent = Mathf.Abs(_slider.value);
            GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Stop_Weight");
            if (_sliderCoroutine != null)
            {
                StopCoroutine(_sliderCoroutine);
            }

            if (_movingRoutine != null)
            {
                StopCoroutine(_movingRoutine);
            }

            if (positionPercent < _maxGoodValue)
            {
                OnGameFinish(CompleteStates.GOOD);
            }
            else if (positionPercent < _maxMediumValue)
            {
                OnGameFinish(CompleteStates.MEDIUM);
            }
            else
            {
                OnGameFinish(CompleteStates.BAD);
            }
        }
    }
}
