/*
 * A price button over one level point that opens the shared upgrade panel and, on confirmation,
 * performs and pays for the purchase. Init sets the price, parent and clickability, and subscribes
 * to money changes while the price is affordable. OnClick fills the panel according to the point's
 * type and state. The panel then calls OnConfirmClick, which upgrades the point, charges the
 * price, and refreshes or destroys this button through ReInitButton.
 */
using TMPro;
using UnityEngine;
using ContactZoo.Level;
using ContactZoo.Controllers;
using UnityEngine.UI;
using ContactZoo.Configs;
using UnityEngine.Events;
using ContactZoo.Sound;

namespace ContactZoo.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class UpgradeButton : MonoBehaviour, IUpgradeButton
    {
        /// <summary>
        /// Localization keys for chair panels, which, unlike stations, take no keys from a config.
        /// </summary>
        private const string CHAIR_UPGRADE_HEADER = "CHAIR_UPGRADE_HEADER";
        private const string CHAIR_ADD_HEADER = "CHAIR_ADD_HEADER";
        private const string CHAIR_ADD_TEXT = "CHAIR_ADD_TEXT";
        private const string CHAIR_UPGRADE_TEXT = "CHAIR_UPGRADE_TEXT";

        [SerializeField]
        private TextMeshProUGUI _buttonText;
        [SerializeField]
        private GameObject _bestsellerIcon;
        [SerializeField]
        private Sprite _bestsellerSprite;
        [SerializeField]
        private GameObject _upgradeIcon;
        [SerializeField]
        private Button _button;

        private RectTransform _rectTransform;
        private ILevelController _levelController;
        private int _price;
        private UpgradePanel _upgradePanel;
        private IThemeConfig _themeConfig;

        public ILevelPoint ParentObject { get; private set; }

        /// <summary>
        /// Fetched on first use and cached, so callers can position the button right after
        /// Instantiate.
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
        
        public void Init(int price, ILevelPoint parentObject, RectTransform parentRect, ILevelController levelController, UpgradePanel upgradePanel, IThemeConfig themeConfig)
        {
            _upgradePanel = upgradePanel;
            _themeConfig = themeConfig;
            // SetParent keeps the world transform, so the scale is reset to 1 afterwards to sit at
            // canvas scale.
            transform.SetParent(parentRect.transform);
            RectTransform.localScale = new Vector3(1, 1, 1);
            _buttonText.text = price.ToString();

            // Clearing listeners first keeps repeated Init calls from stacking OnClick.
            _button.onClick.RemoveAllListeners();
            ParentObject = parentObject;
            _levelController = levelController;
            _price = price;
            // Only affordable buttons subscribe to money changes, once. A button that is too
            // expensive stays disabled until an Init finds it affordable.
            _levelController.OnMoneyChange -= OnMoneyChange;
            // With price 50 and 40 money the button is disabled and unsubscribed. With 60 money it
            // is enabled and listens.
            if (price <= _levelController.PlayerMoney)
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

        /// <summary>
        /// Only ever disables. When money drops below the price the button turns off and stops
        /// listening, and nothing here turns it back on.
        /// </summary>
        private void OnMoneyChange()
        {
            if (_levelController.PlayerMoney < _price)
            {
                _button.interactable = false;

                _levelController.OnMoneyChange -= OnMoneyChange;
            }
        }
        
        /// <summary>
        /// Order matters here: the point is upgraded before paying, and ReInitButton then reads the
        /// point's new state and price.
        /// </summary>
        public void OnConfirmClick()
        {
            Debug.Log(ParentObject.CurrentState);
            if (ParentObject != null)
            {
                if (ParentObject.CurrentState == LevelObjectState.FOR_ADD || ParentObject.CurrentState == LevelObjectState.ACTIVE)
                {
                    ParentObject.Upgrade();
                    _levelController.Buy(_price);
                    ReInitButton();
                    // While the point can still be upgraded, the new price is checked against the
                    // remaining money, and the button is disabled if it is now unaffordable.
                    if (ParentObject.CurrentState != LevelObjectState.ACTIVE_UPGRADED)
                    {
                        OnMoneyChange();
                    }

                    WwiseAudioControlService.Instance.TriggerEvent("Play_Upgrade");
                }
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Picks the panel content from the point type and state. FOR_ADD shows the base sprite
        /// with the add text, ACTIVE shows the upgraded sprite with the upgrade text, and any other
        /// state opens nothing. Stations take their keys from their config, while chairs use the
        /// constants above and take sprites from the theme's chair.
        /// </summary>
        private void OnClick()
        {
            IStationPoint station = ParentObject as IStationPoint;
            if (station != null)
            {
                if (ParentObject.CurrentState == LevelObjectState.FOR_ADD)
                {
                    _upgradePanel.Init(_price, this, station.StationObject.Sprite, station.StationConfig.UpgradeHeaderKey, station.StationConfig.AddTextKey);
                    _upgradePanel.Toggle(true);
                }
                else if (ParentObject.CurrentState == LevelObjectState.ACTIVE)
                {
                    _upgradePanel.Init(_price, this, station.StationObject.UpgradedSprite, station.StationConfig.UpgradeHeaderKey, station.StationConfig.UpgradeTextKey);
                    _upgradePanel.Toggle(true);
                }
            }
            else
            {
                IChairPoint chair = ParentObject as IChairPoint;
                if (chair != null)
                {
                    ChairObject chairObject = _themeConfig.Chair as ChairObject;

                    if (ParentObject.CurrentState == LevelObjectState.FOR_ADD)
                    {
                        _upgradePanel.Init(_price, this, chairObject.Sprite, CHAIR_ADD_HEADER, CHAIR_ADD_TEXT);
                        _upgradePanel.Toggle(true);
                    }
                    else if (ParentObject.CurrentState == LevelObjectState.ACTIVE)
                    {
                        _upgradePanel.Init(_price, this, chairObject.UpgradedSprite, CHAIR_UPGRADE_HEADER, CHAIR_UPGRADE_TEXT);
                        _upgradePanel.Toggle(true);
                    }
                }
            }
        }

        /// <summary>
        /// After a purchase, a point still FOR_ADD or ACTIVE gets its next price and icons
        /// recomputed. A null point or any other state destroys the button.
        /// </summary>
        private void ReInitButton()
        {
            if (ParentObject != null)
            {
                if (ParentObject.CurrentState == LevelObjectState.FOR_ADD || ParentObject.CurrentState == LevelObjectState.ACTIVE)
                {
                    _buttonText.text = ParentObject.UpgradePrice.ToString();
                    _price = ParentObject.UpgradePrice;

                    bool isBestseller = false;
                    IStationPoint station = ParentObject as IStationPoint;
                    // Uses the same bestseller rules as StartupUIController, but reads them from
                    // the level controller's config rather than GameSettings.CurrentLevel.
                    if (station != null && _levelController.Config.IsBestseller(station.StationConfig, ParentObject.CurrentState))
                    {
                        SetBestseller();
                        isBestseller = true;
                    }
                    else
                    {
                        IChairPoint chair = ParentObject as IChairPoint;
                        if (chair != null)
                        {
                            if (_levelController.Config.IsAdditionalChairBestseller && ParentObject.CurrentState == LevelObjectState.FOR_ADD ||
                                _levelController.Config.IsUpgradeChairBestseller && ParentObject.CurrentState == LevelObjectState.ACTIVE)
                            {
                                SetBestseller();
                                isBestseller = true;
                            }
                        }
                    }

                    // A non-bestseller hides the bestseller icon and shows the upgrade icon only
                    // when ACTIVE. The button sprite set by SetBestseller is not restored.
                    if(!isBestseller)
                    {
                        _bestsellerIcon.SetActive(false);
                        if(ParentObject.CurrentState == LevelObjectState.ACTIVE)
                        {
                            SetUpgrade();
                        }
                    }
                }
                else
                {
                    Destroy(gameObject);
                }
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Replaces the upgrade icon with the bestseller icon and swaps the sprite on the button's
        /// Image.
        /// </summary>
        public void SetBestseller()
        {
            _upgradeIcon.SetActive(false);
            _bestsellerIcon.SetActive(true);
            Image image = _button.gameObject.GetComponent<Image>();
            image.sprite = _bestsellerSprite;
        }

        public void SetUpgrade()
        {
            _upgradeIcon.SetActive(true);
        }

        private void OnDestroy()
        {
            if (_button != null)
            {
                _button.onClick.RemoveAllListeners();
            }

            // The button is interactable exactly while it is subscribed, since Init and
            // OnMoneyChange change both together, so this removes a subscription that is still
            // live.
            if (_levelController != null && _button.interactable)
            {
                _levelController.OnMoneyChange -= OnMoneyChange;
            }
        }
    }
}
