/*
 * Draws one level on the chapter map and handles its play button. Init sets the base and icon
 * sprites, a locked look when the level is not playable, the position number or optional marker,
 * and the click handler. The click handler either starts the level or opens the results panel for
 * a done level. Hover shows the play button for playable levels, except on the first level, where
 * it stays visible all the time.
 */
using ContactZoo.Configs;
using ContactZoo.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ContactZoo.Chapter
{
    [RequireComponent(typeof(RectTransform))]
    public class ChapterObject : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private Sprite _goldSprite;
        [SerializeField] private Sprite _silverSprite;
        [SerializeField] private Sprite _goldAnimalSprite;
        [SerializeField] private Sprite _silverAnimalSprite;
        [SerializeField] private Sprite _lockedSprite;
        [SerializeField] private Sprite _goldBaseSprite;
        [SerializeField] private Sprite _regularBaseSprite;
        [SerializeField] private Image _icon;
        [SerializeField] private Button _playButton;
        [SerializeField] private Image _baseImage;
        [SerializeField] private Image _optionalImage;
        [SerializeField] private TextMeshProUGUI _chapterNameText;

        [SerializeField] private Color _activeColor = Color.white;
        /// <summary>
        /// Mid grey tint put on the base image of a level that cannot be played.
        /// </summary>
        [SerializeField] private Color _disabledColor = new Color(0.5f, 0.5f, 0.5f);

        private ChapterNode _nodeParent;
        private RectTransform _rectTransform;
        private bool _isPlayable;
        private bool _isAlwaysActive;
        /// <summary>
        /// Kept after Init so the click and hover handlers can tell a done level from an open one.
        /// </summary>
        Saving.LevelSave _levelSave;

        private LevelResultsPanel _levelResultsPanel;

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

        private void Awake()
        {
            // Starts hidden with a locked icon; Init then shows the number or the optional marker
            // and sets the real icon.
            _chapterNameText.gameObject.SetActive(false);
            _icon.sprite = _lockedSprite;
            _icon.preserveAspect = true;
            _rectTransform = GetComponent<RectTransform>();
        }

        public void Init(ChapterNode parent, int position, bool isFirst, bool isPlayable,
            LevelResultsPanel levelResultsPanel, Saving.LevelSave levelSave = null)
        {
            _nodeParent = parent;
            _isPlayable = isPlayable;
            _levelSave = levelSave;
            _levelResultsPanel = levelResultsPanel;

            // The gold base appears only when the level's expert result is done; an unplayed level
            // always gets the regular base.
            _baseImage.sprite = (levelSave != null && levelSave.IsExpertDone ? _goldBaseSprite : _regularBaseSprite);

            // A saved level that is not the first shows its medal: for example, an optional level
            // with IsExpertDone false gets the silver animal sprite.
            if (levelSave != null && !isFirst)
            {
                if(parent.IsOptional)
                    _icon.sprite = (levelSave.IsExpertDone ? _goldAnimalSprite : _silverAnimalSprite);
                else
                    _icon.sprite = (levelSave.IsExpertDone ? _goldSprite : _silverSprite);
            }

            // Locking overrides the medal icon set above and hides the button.
            if (!isPlayable)
            {
                _baseImage.color = _disabledColor;
                _icon.sprite = _lockedSprite;
                _playButton.gameObject.SetActive(false);
            }
            else
            {
                // A node set up again from another parent leaves a locked look behind.
                _baseImage.color = _activeColor;
            }

            // The first open level keeps its button on screen and hides its icon; on any other
            // level the button stays hidden until hover.
            if (isFirst)
            {
                SetPlayButtonAlwaysActive();
                _icon.gameObject.SetActive(false);
            }
            else
            {
                _playButton.gameObject.SetActive(false);
            }

            if (isFirst || isPlayable)
            {
                // Only playable levels get a click listener.
                InitPlayButton(parent.LevelConfig);
            }

            if (parent.IsOptional)
            {
                _chapterNameText.gameObject.SetActive(false);
                _optionalImage.gameObject.SetActive(true);
            }
            else
            {
                _chapterNameText.SetText(position.ToString());
                _chapterNameText.gameObject.SetActive(true);
                _optionalImage.gameObject.SetActive(false);
            }
        }

        private void InitPlayButton(ILevelConfig config)
        {
            // Clears earlier listeners so repeated Init calls leave exactly one handler on the
            // button.
            _playButton.onClick.RemoveAllListeners();
            _playButton.onClick.AddListener(() =>
            {
                // A level that is not yet done is started. The three gameplay banks are loaded
                // before the scene change, and once the game scene has loaded the menu music is
                // stopped and its bank unloaded.
                if (_levelSave == null || !_levelSave.IsDone)
                {
                    GameSettings.SetLevel(config);
                    
                    GlobalSingleton<Sound.WwiseAudioLoaderService>.Instance.LoadBank("MusicGameplay");
                    GlobalSingleton<Sound.WwiseAudioLoaderService>.Instance.LoadBank("GameplaySounds");
                    GlobalSingleton<Sound.WwiseAudioLoaderService>.Instance.LoadBank("MinigameSounds");
                    
                    GameSettings.SceneLoadManager.LoadGameScene(() =>
                    {
                        GlobalSingleton<Sound.WwiseAudioControlService>.Instance.StopMusicEvent(GameSettings.GameConfig.MenuMusic);
                        GlobalSingleton<Sound.WwiseAudioLoaderService>.Instance.UnloadBank("MusicMenu");
                    });
                }
                else
                {
                    // A done level opens its results panel instead of starting again.
                    _levelResultsPanel.Init(config, _levelSave);
                }
            });
        }

        private void SetPlayButtonAlwaysActive()
        {
            _isAlwaysActive = true;
            
            _playButton.gameObject.SetActive(true);
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // The button is shown only for playable levels that do not already keep it visible.
            if (_isPlayable && !_isAlwaysActive)
            {
                _playButton.gameObject.SetActive(true);

                if (_levelSave != null && _levelSave.IsDone)
                {
                    // A done level shows its button fully transparent, so the icon stays visible
                    // while a click still opens the results.
                    _playButton.image.color = new Color(1, 1, 1, 0);
                }
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!_isAlwaysActive)
            {
                _playButton.gameObject.SetActive(false);
            }
        }
    }
}
