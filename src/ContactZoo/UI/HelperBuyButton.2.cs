using ContactZoo.Characters;
using ContactZoo.Controllers;
using ContactZoo.Level;
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.UI
{
    /// <summary>
    /// Buy button for a helper that is not yet owned; it removes itself after a confirmed purchase.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class HelperBuyButton : MonoBehaviour, IUpgradeButton
    {
        [SerializeField]
        private Button _button;

        private RectTransform _rectTransform;
        private ILevelController _levelController;
        private UpgradePanel _upgradePanel;
        private HelperPawn _parentObject;

        public ILevelPoint ParentObject { get; private set; }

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

        public void Init(HelperPawn parentObject, ILevelController levelController, UpgradePanel upgradePanel)
        {
            _upgradePanel = upgradePanel;
            _parentObject = parentObject;

            _button.onClick.RemoveAllListeners();
            _levelController = levelController;

            // Same rule as UpgradeButton: only affordable buttons listen to money changes, and
            // once disabled they stay disabled.
            if (_parentObject.Config.Money <= _levelController.PlayerMoney)
            {
                _button.interactable = true;
                _button.onClick.AddListener(OnClick);

                _levelController.OnMoneyChange += OnMoneyChange;
            }
            else
            {
                _button.interactable = false;
            }
        }

        private void OnMoneyChange()
        {
            if (_levelController.PlayerMoney < _parentObject.Config.Money)
            {
                _button.interactable = false;

                _levelController.OnMoneyChange -= OnMoneyChange;
            }
        }

        private void OnClick()
        {
            _upgradePanel.Init(_parentObject.Config.Money, this, _parentObject.Config.Sprite, _parentObject.Config.AddHeaderKey, _parentObject.Config.AddTextKey);
            _upgradePanel.Toggle(true);
        }

        /// <summary>
        /// The Unity null check on the pawn skips the purchase if the pawn was destroyed. The
        /// button is destroyed in every case.
        /// </summary>
        public void OnConfirmClick()
        {
            if (_parentObject)
            {
                _parentObject.Bought();
                _levelController.Buy(_parentObject.Config.Money);
                // Runs the money check again so a disabled button unsubscribes before OnDestroy.
                OnMoneyChange();
            }
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            // The handler is subscribed only while interactable, so unsubscribing is tied to that
            // state.
            if (_levelController != null && _button.interactable)
            {
                _levelController.OnMoneyChange -= OnMoneyChange;
            }
        }
    }
}
