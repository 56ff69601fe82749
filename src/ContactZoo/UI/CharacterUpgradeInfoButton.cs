/*
 * Opens a shared info panel with localized text. Awake wires up the attached Button's click, and
 * each click loads the text for the serialized key into the panel before showing it.
 */
using ContactZoo.Sound;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ContactZoo.Translate;

namespace ContactZoo.UI
{
    [RequireComponent(typeof(Button))]
    public class CharacterUpgradeInfoButton : MonoBehaviour
    {
        [SerializeField]
        private string _textKey;
        [SerializeField]
        private CharacterUpgradeInfoPanel _infoPanel;

        private Button _button;

        private void Awake()
        {
            _button = GetComponent<Button>();
            _button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            _infoPanel.Init(LocalizationService.Instance.GetTextByKey(_textKey));
            _infoPanel.Toggle(true);
        }
    }
}
