/*
 * Opens the shared character upgrade panel when the required Button is clicked. Init supplies the
 * panel and adds the click listener, and OnDestroy clears the listeners again.
 */
using UnityEngine;
using UnityEngine.UI;
using ContactZoo.Configs;
using ContactZoo.Controllers;
using ContactZoo.Characters;

namespace ContactZoo.UI
{
    [RequireComponent(typeof(Button))]
    [RequireComponent(typeof(RectTransform))]
    public class PlayerUpgradeButton : MonoBehaviour
    {
        private RectTransform _rectTransform;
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

        private Button _button;
        private CharacterUpgradePanel _characterPanel;

        /// <summary>
        /// Each call adds another listener, so calling Init twice runs OnClick twice per click;
        /// Init must also come before OnDestroy, which uses the button fetched here.
        /// </summary>
        public void Init(CharacterUpgradePanel characterUpgradePanel)
        {
            _button = GetComponent<Button>();
            _characterPanel = characterUpgradePanel;

            _button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            _characterPanel.Toggle(true);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveAllListeners();
        }
    }
}
