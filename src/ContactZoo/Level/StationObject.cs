/*
 * Visual part of a station: the station sprite, the animal sprite, an optional extra item and the
 * station UI. It also holds transforms for where the customer, player and animal stand and where
 * the additional station goes. Init maps a state to visuals. ACTIVE shows the base sprite,
 * ACTIVE_UPGRADED shows the upgraded sprite with the extra item, and FOR_ADD shows the base sprite
 * with station and animal at half opacity. Any other state clears the sprite and deactivates the
 * object. SetLayerOrder stacks everything on the grid node's order: the animal at +1, and the UI
 * and extra item at +2.
 */
using ContactZoo.Pathfinding;
using UnityEngine;

namespace ContactZoo.Level
{
    public sealed class StationObject: MonoBehaviour, IStationObject
    {
        [SerializeField] private Transform _standPosition;
        [SerializeField] private Transform _playerStandPosition;
        [SerializeField] private AdditionalStationPoint _additionalStationPosition;
        [SerializeField] private Transform _animalPosition;
        [SerializeField] private Sprite _sprite;
        [SerializeField] private Sprite _upgradedSprite;
        [SerializeField] private StationUI _stationUI;
        [SerializeField] private SpriteRenderer _spriteRenderer;
        [SerializeField] private SpriteRenderer _animalSpriteRenderer;
        [SerializeField] private SpriteRenderer _additionalItem;

        public SpriteRenderer SpriteRenderer => _spriteRenderer;
        public Transform StandPosition => _standPosition;
        public Transform PlayerStandPosition => _playerStandPosition;
        /// <summary>
        /// The additional point is a serialized child reference set in the inspector.
        /// </summary>
        public IAdditionalPoint AdditionalStationPosition => _additionalStationPosition;
        public StationUI StationUI => _stationUI;
        public Sprite Sprite => _sprite;
        public Sprite UpgradedSprite => _upgradedSprite;

        public SpriteRenderer AnimalSpriteRenderer => _animalSpriteRenderer;

        private void Awake()
        {
            // Cleared so the station shows no sprite until Init picks one for its state.
            SpriteRenderer.sprite = null;
        }

        public void Init(LevelObjectState state)
        {
            switch (state)
            {
                case LevelObjectState.ACTIVE:
                    SpriteRenderer.sprite = _sprite;
                    SpriteRenderer.color = Color.white;
                    AnimalSpriteRenderer.color = Color.white;
                    if (_additionalItem != null)
                        _additionalItem.gameObject.SetActive(false);
                    break;
                case LevelObjectState.ACTIVE_UPGRADED:
                    SpriteRenderer.sprite = _upgradedSprite;
                    SpriteRenderer.color = Color.white;
                    AnimalSpriteRenderer.color = Color.white;
                    // The extra item appears only in the upgraded state.
                    if (_additionalItem != null)
                        _additionalItem.gameObject.SetActive(true);
                    break;
                case LevelObjectState.FOR_ADD:
                    SpriteRenderer.sprite = _sprite;
                    SpriteRenderer.color = new Color(1f, 1f, 1f, 0.5f);
                    AnimalSpriteRenderer.color = new Color(1f, 1f, 1f, 0.5f);
                    if (_additionalItem != null)
                        _additionalItem.gameObject.SetActive(false);
                    break;
                default:
                    SpriteRenderer.sprite = null;
                    SpriteRenderer.color = Color.white;
                    AnimalSpriteRenderer.color = Color.white;
                    if (_additionalItem != null)
                        _additionalItem.gameObject.SetActive(false);
                    // Only this branch turns the whole object off; no branch turns it back on, so
                    // a later Init with an active state sets the sprites while the object stays
                    // inactive.
                    gameObject.SetActive(false);
                    break;
            }
        }

        public void ToggleUI(bool show)
        {
            // Activates or deactivates the whole UI object.
            _stationUI.gameObject.SetActive(show);
        }

        public void SetParent(Transform parent)
        {
            transform.SetParent(parent);
            transform.localPosition = Vector3.zero;
            transform.localRotation = Quaternion.identity;
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }

        public void SetLayerOrder()
        {
            var levelNode = Singleton<GridBase>.Instance.GetNodeFromVector(transform.position);
            SpriteRenderer.sortingOrder = levelNode.OrderInLayer;

            // Needs a Canvas on the station UI object; the canvas and every UI sprite, inactive
            // ones included, get +2 so the UI draws above the station and the animal.
            Canvas canvas = _stationUI.GetComponent<Canvas>();
            canvas.sortingOrder = levelNode.OrderInLayer + 2;

            var uiSpriteRenderers = _stationUI.GetComponentsInChildren<SpriteRenderer>(true);

            foreach(var uiSpriteRenderer in uiSpriteRenderers)
            {
                uiSpriteRenderer.sortingOrder = levelNode.OrderInLayer + 2;
            }
            
            // The animal draws between the station and its UI; a node order of 10 gives station
            // 10, animal 11, and UI and extra item 12.
            _animalSpriteRenderer.sortingOrder = levelNode.OrderInLayer + 1;

            if (_additionalItem != null)
                _additionalItem.sortingOrder = levelNode.OrderInLayer + 2;
        }
    }
}
