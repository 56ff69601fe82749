/*
 * Runs the buy button for one helper pawn. Init shows the cost, and if the player can afford it,
 * it wires the click to open the shared UpgradePanel and watches money changes; otherwise the
 * button starts disabled. A confirmed purchase records the helper, spends the cost, notifies the
 * pawn and hides the button. Money checks here only ever disable the button, never enable it.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using ContactZoo.Characters;
using ContactZoo.Configs;
using ContactZoo.Controllers;
using ContactZoo.Saving;

namespace ContactZoo.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class HelperBuyButton : MonoBehaviour, IUpgradeButton
    {
        /// <summary>
        /// Passed unchanged as the last argument of UpgradePanel.Init.
        /// </summary>
        private const string HELPER_ADD_TEXT = "HELPER_ADD_TEXT";

        private RectTransform _rectTransform;
        /// <summary>
        /// Looked up lazily on first access and cached in the backing field afterward.
        /// </summary>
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

        private HelperPawn _pawn;
        private ILevelController _levelController;

        [SerializeField]
        private TextMeshProUGUI _buttonText;
        [SerializeField]
        private Image _buttonImage;
        [SerializeField]
        private GameObject _bestsellerIcon;
        [SerializeField]
        private Sprite _bestsellerSprite;
        [SerializeField]
        private Button _button;

        private UpgradePanel _upgradePanel;

        public void Init(HelperPawn pawn, ILevelController levelController, UpgradePanel upgradePanel)
        {
            _buttonText.SetText(pawn.Config.Cost.ToString());
            _levelController = levelController;
            _pawn = pawn;
            _upgradePanel = upgradePanel;

            if (_levelController.Config.IsHelperBestseller)
            {
                SetBestseller();
            }

            // Example: with a cost of 50 and 40 money the button is disabled and never subscribes;
            // with 60 money it subscribes and is disabled once money falls below 50.
            if (_levelController.PlayerMoney >= _pawn.Config.Cost)
            {
                _button.onClick.AddListener(OnClick);
                _levelController.OnMoneyChange += OnMoneyChange;
            }
            else
            {
                _button.interactable = false;
            }
        }

        public void OnConfirmClick()
        {
            // Order matters: the helper is recorded before Buy spends the money and saves, so
            // both reach the save together, and the button is hidden so it cannot be bought twice.
            SaveManager.Instance.AddHelper(_pawn.Config);
            _levelController.Buy(_pawn.Config.Cost);
            _pawn.OnBuy();
            _button.onClick.RemoveAllListeners();
            gameObject.SetActive(false);
        }

        private void OnClick()
        {
            _upgradePanel.Init(_pawn.Config.Cost, this, _pawn.Config.UpgradeSprite, _pawn.Config.Name, HELPER_ADD_TEXT);
            _upgradePanel.Toggle(true);
        }

        /// <summary>
        /// It unsubscribes at the same moment it disables, so the interactable flag also records
        /// whether this handler is still attached.
        /// </summary>
        private void OnMoneyChange()
        {
            if (_levelController.PlayerMoney < _pawn.Config.Cost)
            {
                _button.interactable = false;
                _levelController.OnMoneyChange -= OnMoneyChange;
            }
        }

        public void SetBestseller()
        {
            _buttonImage.sprite = _bestsellerSprite;
            _bestsellerIcon.SetActive(true);
        }

        private void OnDestroy()
        {
            _button.onClick.RemoveAllListeners();
            // A non-interactable button either never subscribed or already unsubscribed, so only
            // an interactable one still needs removing; this also covers a bought, hidden button,
            // which OnConfirmClick leaves subscribed.
            if (_levelController != null && _button.interactable)
            {
                _levelController.OnMoneyChange -= OnMoneyChange;
            }
        }
    }
}
