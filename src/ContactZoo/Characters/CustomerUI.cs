/*
 * Drives a customer's on-screen indicators: the wish icon, the mood icon with its progress bar, a
 * VIP marker and a swap marker. Init subscribes to three owner events. Chair-wait progress drains
 * the wish image fill. Mood-time progress moves the bar. Mood changes swap the icon sprite and the
 * bar colour. The remaining methods are called directly to pick the wish icon and to show or hide
 * the group. Toggle reads Owner.IsVip, so Init must run first.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.Characters
{
    public class CustomerUI : MonoBehaviour
    {
        [SerializeField] private Image _wishImage;

        [SerializeField] private Image _emotionIcon;
        [SerializeField] private Image _vipIcon;

        [SerializeField] private Image _swapIcon;

        [Header("Progress bar")]
        [SerializeField] private EmotionProgressBar _emotionProgressBar;

        [Header("Emotions settings")]
        [SerializeField] private Sprite _perfectMoodIcon;
        [SerializeField] private Color _perfectMoodColor;

        [SerializeField] private Sprite _goodMoodIcon;
        [SerializeField] private Color _goodMoodColor;

        [SerializeField] private Sprite _mediumMoodIcon;
        [SerializeField] private Color _mediumMoodColor;

        [SerializeField] private Sprite _badMoodIcon;
        [SerializeField] private Color _badMoodColor;

        [Header("Other settings")]
        [SerializeField] private Sprite _chairIcon;
        [SerializeField] private Sprite _moneyIcon;
        [SerializeField] private Sprite _questionIcon;

        public CustomerController Owner { get; private set; }       
        
        /// <summary>
        /// Subscription happens only while Owner is null. A second call, even with a different
        /// owner, changes nothing, and the handlers are never removed here.
        /// </summary>
        public void Init(CustomerController owner, float offset)
        {
            if (Owner == null)
            {
                Owner = owner;
                Owner.OnChairWait += OnChairWait;
                Owner.OnMoodTimeChange += OnMoodTimeChange;
                Owner.OnMoodChange += SetMood;
            }            
        }

        /// <summary>
        /// Each known mood sets both the icon sprite and the bar colour together. A value outside
        /// the four cases leaves both as they were.
        /// </summary>
        private void SetMood(CustomerMood mood)
        {
            switch (mood)
            {
                case CustomerMood.BAD:
                    _emotionIcon.sprite = _badMoodIcon;
                    _emotionProgressBar.SetColor(_badMoodColor);
                    break;
                case CustomerMood.GOOD:
                    _emotionIcon.sprite = _goodMoodIcon;
                    _emotionProgressBar.SetColor(_goodMoodColor);
                    break;
                case CustomerMood.MEDIUM:
                    _emotionIcon.sprite = _mediumMoodIcon;
                    _emotionProgressBar.SetColor(_mediumMoodColor);
                    break;
                case CustomerMood.PERFECT:
                    _emotionIcon.sprite = _perfectMoodIcon;
                    _emotionProgressBar.SetColor(_perfectMoodColor);
                    break;
            }
        }

        public void Toggle(bool show)
        {
            _wishImage.enabled = show;
            _emotionIcon.enabled = show;
            _emotionProgressBar.Toggle(show);
            // The VIP icon needs both conditions: hidden whenever the group is hidden, and shown
            // only for VIP owners.
            _vipIcon.enabled = show && Owner.IsVip;
        }

        public void ToggleSwap(bool show)
        {
            _swapIcon.gameObject.SetActive(show);
        }

        public void SetWish(Sprite icon)
        {
            _wishImage.enabled = true;
            _wishImage.sprite = icon;

            // Fill is reset to full because OnChairWait may have left the image partly drained.
            _wishImage.fillAmount = 1;
        }

        public void HideWish()
        {
            _wishImage.enabled = false;
        }

        /// <summary>
        /// This and the two setters below change only the sprite and fill. They do not enable the
        /// image, so callers follow up with Toggle(true).
        /// </summary>
        public void SetChairAwait()
        {
            _wishImage.sprite = _chairIcon;
            _wishImage.fillAmount = 1;
            _wishImage.preserveAspect = true;
        }

        public void SetUnknownWish()
        {
            _wishImage.sprite = _questionIcon;
            _wishImage.fillAmount = 1;
            _wishImage.preserveAspect = true;
        }
        
        public void SetMoneyWish()
        {
            _wishImage.sprite = _moneyIcon;
            _wishImage.fillAmount = 1;
            _wishImage.preserveAspect = true;
        }

        private void OnChairWait(float value)
        {
            // The chair-wait fraction is used directly as the fill, so 0.25 shows a quarter of the
            // icon.
            _wishImage.fillAmount = value;
        }

        private void OnMoodTimeChange(float value)
        {
            _emotionProgressBar.SetValue(value);
        }

    }
}
