/*
 * A yes/no prompt whose buttons are rebound on every Init, so earlier callbacks never stack up.
 * Without a deny action, deny hides the panel and clears both buttons, and Init must then run
 * again before the panel is reused.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using ContactZoo.Translate;
using ContactZoo.Saving;
using UnityEngine.Events;

namespace ContactZoo.UI
{
    public class ConfirmPanel : ZooPanel
    {
        [SerializeField]
        private Button _confirmButton;
        [SerializeField]
        private Button _denyButton;
        [SerializeField]
        private TextMeshProUGUI _confirmText;

        public void Init(string text, UnityAction onConfirm, UnityAction onDeny = null)
        {
            _confirmButton.onClick.RemoveAllListeners();
            _denyButton.onClick.RemoveAllListeners();
            _confirmText.SetText(text);
            _confirmButton.onClick.AddListener(onConfirm);
            if (onDeny != null)
                _denyButton.onClick.AddListener(onDeny);
            else
                _denyButton.onClick.AddListener(delegate
                {
                    Toggle(false);
                    OnDestroy();
                });
        }
        
        public override void OnPointerClick(PointerEventData eventData)
        {
            // Only a click on the panel's own backdrop, not on a child, counts as deny.
            if (eventData.pointerEnter == gameObject)
                _denyButton.onClick.Invoke();

        }

        private void OnDestroy()
        {
            _confirmButton.onClick.RemoveAllListeners();
            _denyButton.onClick.RemoveAllListeners();
        }

    }
}
