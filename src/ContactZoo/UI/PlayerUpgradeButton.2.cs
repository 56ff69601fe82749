using ContactZoo.Sound;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ContactZoo.UI
{
    /// <summary>
    /// Opens the character upgrade panel when the player's own button is clicked.
    /// </summary>
    public class PlayerUpgradeButton : MonoBehaviour, IPointerClickHandler
    {
        private CharacterUpgradePanel _panel;

        public RectTransform RectTransform
        {
            // Looked up on every access, with no caching.
            get { return gameObject.GetComponent<RectTransform>(); }
        }

        public void Init(CharacterUpgradePanel upgradePanel)
        {
            _panel = upgradePanel;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            WwiseAudioControlService.Instance.TriggerEvent(EventNames.PlayUpgrade);
            _panel.Toggle(true);
        }
    }
}
