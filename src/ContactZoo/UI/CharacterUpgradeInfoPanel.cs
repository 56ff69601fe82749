/*
 * A dismissable text panel. Init sets its message, and any pointer click on the panel hides it
 * through the inherited Toggle.
 */
using ContactZoo.Sound;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ContactZoo.UI
{
    public class CharacterUpgradeInfoPanel : ZooPanel
    {
        [SerializeField]
        private TextMeshProUGUI _text;

        public void Init(string text)
        {
            _text.SetText(text);
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            Toggle(false);
        }
    }
}
