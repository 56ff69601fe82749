/*
 * Progress display for a station: SetValue sets the bar's fill amount, and Toggle shows or hides
 * the background image and the bar together.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.Level
{
    [RequireComponent(typeof(Image))]
    public class StationTimer : MonoBehaviour
    {
        private Image _image;
        [SerializeField] private Image _progressBar;

        private void Awake()
        {
            // The required Image on this object is the background that is toggled along with the
            // bar.
            _image = GetComponent<Image>();
        }

        public void SetValue(float value)
        {
            // Image keeps fillAmount within 0 to 1, so 0.25 shows a quarter-filled bar.
            _progressBar.fillAmount = value;
        }

        public void Toggle(bool show)
        {
            _image.enabled = show;
            _progressBar.enabled = show;
        }
    }
}
