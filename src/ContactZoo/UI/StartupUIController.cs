/*
 * Builds the in-world purchase UI for a level. Awake sizes the canvas to the screen, Init scales
 * it to the orthographic camera and keeps the money label in sync through OnMoneyChange, and
 * SetupUpgradeButtons places or refreshes a button over each level point. With a
 * StandardLevelController it also spawns the player pawn, its button, and helper pawns with buy
 * buttons, and RemoveUpgradeButtons tears all of these down. Init must run before
 * SetupUpgradeButtons, which needs its camera and level controller.
 */
using UnityEngine;
using ContactZoo.Controllers;
using System.Collections.Generic;
using TMPro;
using System.Linq;
using ContactZoo.Level;
using ContactZoo.Configs;
using ContactZoo.Characters;
using ContactZoo.Saving;

namespace ContactZoo.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class StartupUIController : MonoBehaviour
    {
        [SerializeField]
        private UpgradeButton _upgradeButtonPrefab;
        [SerializeField]
        private PlayerUpgradeButton _playerUpgradeButtonPrefab;
        [SerializeField]
        private HelperBuyButton _helperBuyButtonPrefab;
        [SerializeField]
        private Canvas _targetCanvas;
        [SerializeField]
        private TextMeshProUGUI _moneyText;
        [SerializeField]
        private Transform _playerPawnPrefab;
        [SerializeField]
        private UpgradePanel _upgradePanel;

        private Transform _playerPawn;
        private PlayerUpgradeButton _playerUpgradeButton;
        private List<UpgradeButton> _upgradeButtons = new List<UpgradeButton>();
        private RectTransform _rectTransform;
        private Camera _camera;
        private ILevelController _levelController;
        private CharacterUpgradePanel _characterPanel;
        private List<HelperPawn> _helperPawns;
        private List<HelperBuyButton> _helperButtons;

        private void Awake()
        {
            // The canvas sits at the world origin and is sized to the screen in pixels, so its
            // size matches the screen coordinates that WorldPositionToCanvas starts from.
            _rectTransform = _targetCanvas.GetComponent<RectTransform>();
            _rectTransform.position = Vector3.zero;
            _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Screen.width);
            _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, Screen.height);
        }

        public void Init(Camera gameCamera, ILevelController levelController, CharacterUpgradePanel characterPanel)
        {
            _characterPanel = characterPanel;
            _camera = gameCamera;

            // The scale is world height over pixel height. For example, orthographicSize 5 gives
            // 10 units, and on a 1000 pixel screen the scale is 0.01, so the 1000 pixel canvas
            // spans exactly the camera's view.
            float gameWorldHeight = _camera.orthographicSize * 2;
            float canvasScale = gameWorldHeight / Screen.height;
            _rectTransform.localScale = new Vector3(canvasScale, canvasScale);

            _levelController = levelController;
            _moneyText.SetText(_levelController.PlayerMoney.ToString());

            _levelController.OnMoneyChange += OnMoneyChange;
        }

        private void OnMoneyChange()
        {
            _moneyText.SetText(_levelController.PlayerMoney.ToString());
        }

        /// <summary>
        /// Can be called again after points change state. Points that already have a button get it
        /// refreshed or removed, and points without one get a new button unless they are fully
        /// upgraded or off.
        /// </summary>
        public void SetupUpgradeButtons(ILevelPoint[] points)
        {
            foreach(var point in points)
            {
                if (_upgradeButtons.Any((ub) => ub.ParentObject == point))
                {
                     UpgradeButton upgradeButton = _upgradeButtons.First((ub) => ub.ParentObject == point);
                    int upgradePrice = point.UpgradePrice;

                    switch (point.CurrentState)
                    {
                        // A point still FOR_ADD or ACTIVE keeps its button with the new price and
                        // position, and any other state loses it. Icons set by SetUpgrade or
                        // SetBestseller are not reapplied here.
                        case LevelObjectState.ACTIVE:
                        case LevelObjectState.FOR_ADD:
                            upgradeButton.Init(upgradePrice, point, _rectTransform, _levelController, _upgradePanel, GameSettings.CurrentChapter.Theme);
                            upgradeButton.RectTransform.anchoredPosition = WorldPositionToCanvas(point.Transform.position);
                            break;
                        default:
                            _upgradeButtons.Remove(upgradeButton);
                            Destroy(upgradeButton.gameObject);
                            break;
                    }
                }
                else
                {
                    if (point.CurrentState == LevelObjectState.ACTIVE_UPGRADED || point.CurrentState == LevelObjectState.OFF)
                    {
                        continue;
                    }

                    // Init parents the button to the canvas and resets its scale, so it must come
                    // before anchoredPosition is set.
                    UpgradeButton upgradeButton = Instantiate(_upgradeButtonPrefab);
                    int upgradePrice = point.UpgradePrice;

                    upgradeButton.Init(upgradePrice, point, _rectTransform, _levelController, _upgradePanel, GameSettings.CurrentChapter.Theme);
                    upgradeButton.RectTransform.anchoredPosition = WorldPositionToCanvas(point.Transform.position);
                    _upgradeButtons.Add(upgradeButton);
                    if (point.CurrentState == LevelObjectState.ACTIVE)
                    {
                        upgradeButton.SetUpgrade();
                    }

                    // Stations ask the current level whether their config is a bestseller in this
                    // state, while chairs use one level flag for adding and one for upgrading.
                    if (point is IStationPoint && GameSettings.CurrentLevel.IsBestseller((point as IStationPoint).StationConfig, point.CurrentState))
                    {
                        upgradeButton.SetBestseller();
                    }
                    else if (point is IChairPoint)
                    {
                        if (point.CurrentState == LevelObjectState.FOR_ADD && GameSettings.CurrentLevel.IsAdditionalChairBestseller ||
                            point.CurrentState == LevelObjectState.ACTIVE && GameSettings.CurrentLevel.IsUpgradeChairBestseller)
                        {
                            upgradeButton.SetBestseller();
                        }
                    }
                }
            }

            // Only a StandardLevelController has a table and station points, so other controllers
            // get no player pawn, player button or helpers; a repeated call keeps those it made.
            StandardLevelController playerLevelController = _levelController as StandardLevelController;
            if (playerLevelController != null && _playerPawn == null)
            {
                _playerPawn = Instantiate(_playerPawnPrefab, playerLevelController.transform);
                // The pawn is raised 1.7 world units above the player stand position, while its
                // button is placed at the stand position itself.
                _playerPawn.position = playerLevelController.TablePoint.TableObject.PlayerStandPosition.position + new Vector3(0, 1.7f, 0);

                _playerUpgradeButton = Instantiate(_playerUpgradeButtonPrefab);
                // Passing false keeps the prefab's local layout, so the button takes on the canvas
                // scale.
                _playerUpgradeButton.transform.SetParent(_rectTransform, false);
                _playerUpgradeButton.RectTransform.anchoredPosition = WorldPositionToCanvas(playerLevelController.TablePoint.TableObject.PlayerStandPosition.position);
                _playerUpgradeButton.Init(_characterPanel);

                SetupHelpers();
            }
        }

        public void RemoveUpgradeButtons()
        {
            if (_upgradeButtons != null)
            {
                foreach (var upgradeButton in _upgradeButtons)
                {
                    // An UpgradeButton can destroy itself in ReInitButton while it is still in
                    // this list. Destroyed entries compare equal to null and are skipped.
                    if (upgradeButton != null)
                    {
                        Destroy(upgradeButton.gameObject);
                    }
                }
                _upgradeButtons.Clear();
            }

            if (_playerUpgradeButton != null)
            {
                Destroy(_playerUpgradeButton.gameObject);
            }

            if (_playerPawn != null)
            {
                Destroy(_playerPawn.gameObject);
                // Clearing this reference reopens the gate in SetupUpgradeButtons, so its next
                // call spawns the pawn, player button and helpers again.
                _playerPawn = null;
            }

            if (_helperPawns != null && _helperPawns.Count > 0)
            {
                foreach(HelperPawn pawn in _helperPawns)
                {
                    Destroy(pawn.gameObject);
                }
                _helperPawns.Clear();
            }

            if (_helperButtons != null && _helperButtons.Count > 0)
            {
                foreach(HelperBuyButton button in _helperButtons)
                {
                    Destroy(button.gameObject);
                }
                _helperButtons.Clear();
            }
        }

        /// <summary>
        /// Divides screen pixels by the canvas scale factor and subtracts half the canvas size,
        /// which makes the canvas centre the origin. With scaleFactor 1 on a 1920 by 1080 canvas,
        /// screen point (960, 540) becomes (0, 0) and (1920, 1080) becomes (960, 540).
        /// </summary>
        private Vector2 WorldPositionToCanvas(Vector3 worldPosition)
        {
            var screenPosition = _camera.WorldToScreenPoint(worldPosition);
            var result = (Vector2)screenPosition;
            result = result / _targetCanvas.scaleFactor - (_rectTransform.sizeDelta * 0.5f);

            return result;
        }

        /// <summary>
        /// Pairs helper configs with helper-capable station points in list order and spawns one
        /// pawn per pair. Both working lists are new lists, so removing from them leaves the config
        /// and the level untouched.
        /// </summary>
        private void SetupHelpers()
        {
            StandardLevelController playerLevelController = _levelController as StandardLevelController;

            if (playerLevelController != null)
            {
                _helperPawns = new List<HelperPawn>();
                _helperButtons = new List<HelperBuyButton>();

                List<IStationPoint> avaliablePoints = playerLevelController.StationPoints.Where(x => x.IsHelperCanStay).ToList();
                List<IHelperConfig> helperConfigs = new List<IHelperConfig>();
                helperConfigs.AddRange(GameSettings.GameConfig.HelperConfigs);

                if (avaliablePoints.Count > 0)
                {                    
                    // Stops when either list runs out. For example, three configs and two points
                    // place only the first two helpers.
                    while (helperConfigs.Count > 0 && avaliablePoints.Count > 0)
                    {
                        HelperPawn helperPawn = Instantiate(helperConfigs[0].Pawn);
                        // A helper counts as owned when the save marks it bought or the level
                        // lists it in FreeHelpers. A null FreeHelpers means no helper is free.
                        helperPawn.Init(SaveManager.Instance.IsHelperBuyed(helperConfigs[0]) || _levelController.Config.FreeHelpers != null && _levelController.Config.FreeHelpers.Contains(helperConfigs[0]), helperConfigs[0]);

                        helperPawn.transform.SetParent(transform);
                        helperPawn.SetDesiredPoint(avaliablePoints[0]);
                        _helperPawns.Add(helperPawn);

                        // Only helpers that are neither bought nor free get a buy button,
                        // positioned from the pawn's transform at this moment.
                        if (!ContactZoo.Saving.SaveManager.Instance.IsHelperBuyed(helperConfigs[0]))
                        {
                            if (!(_levelController.Config.FreeHelpers != null && _levelController.Config.FreeHelpers.Contains(helperConfigs[0])))
                            {
                                HelperBuyButton button = Instantiate(_helperBuyButtonPrefab);
                                button.Init(helperPawn, _levelController, _upgradePanel);
                                button.RectTransform.SetParent(_rectTransform, false);
                                button.RectTransform.anchoredPosition = WorldPositionToCanvas(helperPawn.transform.position);
                                _helperButtons.Add(button);
                            }
                        }
                        
                        helperConfigs.RemoveAt(0);
                        avaliablePoints.RemoveAt(0);
                    }
                }
            }
        }

        public void Toggle(bool show)
        {
            this.gameObject.SetActive(show);
        }

        private void OnDestroy()
        {
            // Unsubscribing keeps the level controller from calling back into a destroyed object,
            // and the null check covers destruction before Init.
            if (_levelController != null)
            {
                _levelController.OnMoneyChange -= OnMoneyChange;
            }
        }
    }
}
