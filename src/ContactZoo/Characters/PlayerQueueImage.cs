/*
 * Shows a queued destination's number on a UI badge. The RectTransform is looked up once, on first
 * access, and then cached.
 */
using TMPro;
using UnityEngine;
namespace ContactZoo.Characters
{
    [RequireComponent(typeof(RectTransform))]
    public class PlayerQueueImage : MonoBehaviour
    {
        #region	VARIABLES
        #region UNITY COMPONENTS
        [SerializeField] private TextMeshProUGUI _text = null;

        #endregion
        private RectTransform _rectTransform;
        #endregion
        #region PROPERTIES
        public RectTransform RectTransform
        {
            get
            {
                if (_rectTransform == null)
                {
                    _rectTransform = GetComponent<RectTransform>();
                }

                return _rectTransform;
            }
        }
        #endregion
        #region METHODS

        public void SetNumber(int number)
        {
            // Writes the number as plain text; the caller chooses the numbering.
            _text.SetText(number.ToString());
        }

        #endregion
    }
}
