/*
 * Shows a fill level by sliding the foreground image sideways over a background image, which Awake
 * takes from this object. Toggle and SetValue rely on Awake having run.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.Characters
{
    [RequireComponent(typeof(Image))]
	public class EmotionProgressBar : MonoBehaviour
    {
        private const float MIN_PROGRESS_BAR_POSITION = -1.245f;

        [SerializeField] private Image _progressBar;
        private Image _progressBarBackground;


        private void Awake()
        {
            _progressBarBackground = GetComponent<Image>();
        }

        public void Toggle(bool show)
        {
            _progressBarBackground.enabled = show;
            _progressBar.enabled = show;
        }

        public void SetColor(Color color)
        {
            _progressBar.color = color;
        }

        public void SetValue(float value)
        {
            value = Mathf.Clamp(value, 0, 1);
            // Full value sits at x 0 and empty at -1.245. For example, 0.5 gives (1 − 0.5) ×
            // -1.245 = -0.6225. The clamp keeps out-of-range input inside these ends.
            float position = (1 - value) * MIN_PROGRESS_BAR_POSITION;
            _progressBar.rectTransform.anchoredPosition = new Vector2(position, _progressBar.rectTransform.anchoredPosition.y);
        }
    }
}
