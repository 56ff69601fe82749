/*
 * A confirmation dialog for a purchase. Init fills in the localized header and body, the image and
 * the price, and remembers the requesting button. Confirming hides the panel and calls that
 * button's OnConfirmClick, while cancelling only hides it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ContactZoo.Translate;

namespace ContactZoo.UI
{
    public class UpgradePanel : ZooPanel
    {
        [SerializeField]
        private TextMeshProUGUI _headerText;
        [SerializeField]
        private TextMeshProUGUI _upgradeText;
        [SerializeField]
        private Image _upgradeImage;
        [SerializeField]
        private Button _cancelButton;
        [SerializeField]
        private Button _upgradeButton;
        [SerializeField]
        private TextMeshProUGUI _priceText;

        private IUpgradeButton _parentUpgradeButton;

        public void Init(int upgradePrice, IUpgradeButton parentUpgradeButton, Sprite upgradeSprite, string headerKey, string textKey)
        {
            _parentUpgradeButton = parentUpgradeButton;
            _headerText.SetText(LocalizationService.Instance.GetTextByKey(headerKey));
            _upgradeText.SetText(LocalizationService.Instance.GetTextByKey(textKey));
            _upgradeImage.sprite = upgradeSprite;
            _upgradeImage.preserveAspect = true;
            _priceText.SetText(upgradePrice.ToString());

            // Both buttons are cleared before adding, since one panel serves every requester and
            // each Init must leave exactly one handler.
            _cancelButton.onClick.RemoveAllListeners();
            _cancelButton.onClick.AddListener(() => { Toggle(false); });

            _upgradeButton.onClick.RemoveAllListeners();
            _upgradeButton.onClick.AddListener(Upgrade);
        }

        private void Upgrade()
        {
            // Hiding first means the callback runs with the dialog already closed.
            Toggle(false);
            _parentUpgradeButton.OnConfirmClick();
        }
    }
}
