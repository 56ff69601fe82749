/*
 * Drives a level's UI from start to finish. Init wires the panels and then runs the intro chain:
 * start comics if configured, then the start dialog, then OnGamePrepare. OnGamePrepare shows the
 * start panel and either adds upgrade buttons and a hint for standard levels, or waits for the
 * scene and starts the game. Clicking the victory effect opens the finish panel, whose continue
 * button runs the outro of end dialog, end comics and a load of the chapters scene. Each stage
 * hands over through OnComicsEnd and OnDialogEnd, with a bool telling intro from outro.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using ContactZoo.Configs;
using ContactZoo.Controllers;
using ContactZoo.Saving;
using ContactZoo.Characters;
using ContactZoo.Sound;
using ContactZoo.Translate;

namespace ContactZoo.UI
{
    public class LevelUIManager : MonoBehaviour
    {
        [SerializeField]
        private ComicsController _comicsController;
        [SerializeField]
        private DialogController _dialogController;
        [SerializeField]
        private StartupUIController _startUIController;
        [SerializeField]
        private CharacterUpgradePanel _characterUpgradePanel;
        [SerializeField]
        private GameplayPanelController _gameplayPanelController;
        [SerializeField]
        private FinishPanel _finishPanel;
        [SerializeField]
        private Canvas _helperCanvas;
        [SerializeField]
        private PlayerQueueImage _queuePrefab;
        [SerializeField]
        private RectTransform _blockPanel;
        [SerializeField]
        private GameSettingsPanel _settingsPanel;
        [SerializeField]
        private VictoryEffect _victoryEffect;
        [SerializeField]
        private HintController _hintController;

        private ILevelController _levelController;
        private Canvas _canvas;
        private RectTransform _helperRectTransform;

        public bool IsTimerEnd
        {
            get
            {
                return _gameplayPanelController.TimeSlider.IsTimerEnd;
            }
        }

        public GameTimeSlider TimeSlider
        {
            get
            {
                return _gameplayPanelController.TimeSlider;
            }
        }

        public VictoryEffect VictoryEffect
        {
            get
            {
                return _victoryEffect;
            }
        }

        /// <summary>
        /// Must run before any other member, since they all use _levelController; it ends by
        /// starting the intro chain, so comics, dialog or the start panel may already be open when
        /// it returns.
        /// </summary>
        public void Init(ILevelController levelController, PlayerStats playerStats)
        {
            _levelController = levelController;
            _helperRectTransform = _helperCanvas.GetComponent<RectTransform>();
            _canvas = GetComponent<Canvas>();

            _canvas.worldCamera = _levelController.GameCamera;
            _helperCanvas.worldCamera = _levelController.GameCamera;
            // The upgrade panel is activated just for its Init and then hidden again; Unity calls
            // Awake on first activation, so the panel's own Awake has run before Init even if it
            // starts inactive.
            _characterUpgradePanel.gameObject.SetActive(true);
            _characterUpgradePanel.Init(playerStats);
            _characterUpgradePanel.gameObject.SetActive(false);
            _dialogController.gameObject.SetActive(false);
            _startUIController.gameObject.SetActive(false);
            _gameplayPanelController.gameObject.SetActive(false);
            _finishPanel.gameObject.SetActive(false);

            // Both callbacks take a bool that selects the closing branch when true.
            _dialogController.OnDialogEnd.AddListener(OnDialogEnd);
            _comicsController.OnComicsEnd.AddListener(OnComicsEnd);
            _settingsPanel.Init();
            _victoryEffect.OnClickAction += OnLevelEnd;

            if (_hintController != null)
            {
                // Random.Range with ints excludes the upper bound, so any index of Hints can be
                // picked; Hints must hold at least one key whenever a hint controller is assigned.
                string hintTextKey = GameSettings.GameConfig.Hints[Random.Range(0, GameSettings.GameConfig.Hints.Length)];
                string localizedText = GlobalSingleton<LocalizationService>.Instance.GetTextByKey(hintTextKey);
                _hintController.SetHintText(localizedText);
            }

            _finishPanel.ContinueButton.onClick.AddListener(() =>
            {
                GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Stop_ScoreCalc");
                GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Stop_Fireworks");
                // Restores the music level from the save, or sets it to 0 when music is switched
                // off, before the outro starts.
                GlobalSingleton<WwiseAudioControlService>.Instance.SetFloatValue("MusicLevel",  SaveManager.Instance.SaveData.IsMusicActive ? SaveManager.Instance.SaveData.MusicValue : 0f);
                
                _finishPanel.gameObject.SetActive(false);
                // Outro order is end dialog if configured, else end comics, else straight to the
                // chapters scene through OnComicsEnd(true).
                if (_levelController.Config.EndDialog != null)
                {
                    InitEndDialog();
                }
                else if (_levelController.Config.EndComics != null)
                {
                    InitComics(true);
                }
                else
                {
                    OnComicsEnd(true);
                }
            });

            if (levelController.Config.Comics != null)
            {
                InitComics(false);
            }
            else
            {
                OnComicsEnd(false);
            }
        }

        /// <summary>
        /// The flag picks EndComics over Comics and is passed on to the comics controller with the
        /// data.
        /// </summary>
        public void InitComics(bool isComicEnds)
        {

            GlobalSingleton<WwiseAudioControlService>.Instance.TriggerMusicEvent(GameSettings.GameConfig.CutSceneMusic);
            _comicsController.gameObject.SetActive(true);
            IComicsData comicsData = isComicEnds ? _levelController.Config.EndComics : _levelController.Config.Comics;
            _comicsController.Init(comicsData, isComicEnds);
        }

        /// <summary>
        /// True ends the level: it loads the menu sound bank and then the chapters scene, and
        /// starts menu music in the load callback. False continues the intro with the start dialog
        /// if there is one, else with gameplay preparation.
        /// </summary>
        public void OnComicsEnd(bool isEndComics)
        {
            _comicsController.gameObject.SetActive(false);
            if (isEndComics)
            {
                GlobalSingleton<WwiseAudioLoaderService>.Instance.LoadBank("MusicMenu");
                GameSettings.SceneLoadManager.LoadChaptersScene(() =>
                {
                    GlobalSingleton<WwiseAudioControlService>.Instance.TriggerMusicEvent(GameSettings.GameConfig.MenuMusic);
                });
                
            }
            else if (_levelController.Config.Dialog != null)
            {
                InitDialog();
            }
            else
            {
                OnGamePrepare();
            }
        }

        /// <summary>
        /// Makes sure the chapter's progress exists, marks the level's start dialog as shown and
        /// saves, then opens the dialog with the old value. Example: on the first visit
        /// IsStartDialogShown is false, so the dialog gets false and the save now holds true; later
        /// visits pass true.
        /// </summary>
        public void InitDialog()
        {
            IChapterConfig chapter = GameSettings.CurrentChapter;
            if (!SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.Progress.ContainsKey(chapter.ID))
            {
                SaveManager.Instance.SaveChapter(chapter);
            }

            // The level's entry is found by config ID; if it is absent, SaveChapter is called
            // again and the lookup repeated, relying on SaveChapter to add the missing level
            // entry.
            LevelSave save = SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.Progress[chapter.ID].ChapterProgress.Where(x => x.ID == _levelController.Config.ID).FirstOrDefault();
            if (save == null)
            {
                SaveManager.Instance.SaveChapter(chapter);
                save = SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.Progress[chapter.ID].ChapterProgress.Where(x => x.ID == _levelController.Config.ID).FirstOrDefault();
            }

            bool isDialogShown = save.IsStartDialogShown;
            save.IsStartDialogShown = true;
            SaveManager.Instance.Save();

            GlobalSingleton<WwiseAudioControlService>.Instance.TriggerMusicEvent(GameSettings.GameConfig.CutSceneMusic);
            _dialogController.gameObject.SetActive(true);
            _dialogController.Init(_levelController.Config.Dialog, false, isDialogShown);
        }

        /// <summary>
        /// Same steps as InitDialog, but for the end dialog and its IsEndDialogShown flag, opened
        /// with the closing flag set to true.
        /// </summary>
        public void InitEndDialog()
        {
            IChapterConfig chapter = GameSettings.CurrentChapter;
            if (!SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.Progress.ContainsKey(chapter.ID))
            {
                SaveManager.Instance.SaveChapter(chapter);
            }

            LevelSave save = SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.Progress[chapter.ID].ChapterProgress.Where(x => x.ID == _levelController.Config.ID).FirstOrDefault();
            if (save == null)
            {
                SaveManager.Instance.SaveChapter(chapter);
                save = SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.Progress[chapter.ID].ChapterProgress.Where(x => x.ID == _levelController.Config.ID).FirstOrDefault();
            }

            bool isDialogShown = save.IsEndDialogShown;
            save.IsEndDialogShown = true;
            SaveManager.Instance.Save();

            GlobalSingleton<WwiseAudioControlService>.Instance.TriggerMusicEvent(GameSettings.GameConfig.CutSceneMusic);
            _dialogController.gameObject.SetActive(true);
            _dialogController.Init(_levelController.Config.EndDialog, true, isDialogShown);
        }

        /// <summary>
        /// After the start dialog comes gameplay preparation; after the end dialog come the end
        /// comics, or the chapters scene when there are none.
        /// </summary>
        public void OnDialogEnd(bool isEndDialog)
        {
            _dialogController.gameObject.SetActive(false);
            if (isEndDialog)
            {
                if (_levelController.Config.EndComics != null)
                {
                    InitComics(true);
                }
                else
                {
                    OnComicsEnd(true);
                }
            }
            else
            {
                OnGamePrepare();
            }
        }

        /// <summary>
        /// Swaps the cutscene music for the chapter music and shows the start panel before
        /// branching on level type.
        /// </summary>
        private void OnGamePrepare()
        {
            GlobalSingleton<WwiseAudioControlService>.Instance.StopMusicEvent(GameSettings.GameConfig.CutSceneMusic);
            GlobalSingleton<WwiseAudioControlService>.Instance.TriggerMusicEvent(GameSettings.CurrentChapter.ChapterMusic);

            _startUIController.gameObject.SetActive(true);
            _startUIController.Init(_levelController.GameCamera, _levelController, _characterUpgradePanel);

            switch (_levelController.LevelType)
            {
                case LevelTypes.STANDARD:
                    // A STANDARD level is expected to be run by a StandardLevelController;
                    // otherwise the as-cast yields null.
                    StandardLevelController levelController = _levelController as StandardLevelController;
                    _startUIController.SetupUpgradeButtons(levelController.LevelPoints);

                    if (_hintController != null)
                    {
                        _hintController.gameObject.SetActive(true);
                        _hintController.Toggle(true);
                    }
                    break;
                default:
                    StartCoroutine(OnSceneLoaded());
                    break;
            }

        }

        /// <summary>
        /// Polls once per frame until the active scene's build index equals NextSceneIndex, then
        /// starts the game.
        /// </summary>
        private IEnumerator OnSceneLoaded()
        {
            while (SceneManager.GetActiveScene().buildIndex != GameSettings.SceneLoadManager.NextSceneIndex)
            {
                yield return null;
            }
            _levelController.StartGame();
        }

        public void BlockUI(bool isBlock)
        {
            _blockPanel.gameObject.SetActive(isBlock);
        }

        /// <summary>
        /// The hint is hidden only if it was activated, as OnGamePrepare does for standard levels.
        /// </summary>
        public void HideStartPanel()
        {
            _startUIController.RemoveUpgradeButtons();
            _startUIController.Toggle(false);
            if (_hintController != null && _hintController.gameObject.activeSelf)
            {
                _hintController.Toggle(false);
            }
        }

        public void OnGameStart()
        {
            _gameplayPanelController.gameObject.SetActive(true);
            _gameplayPanelController.Init(_levelController);
            _gameplayPanelController.TimeSlider.Init(_levelController.Config.LevelTime, null, _levelController.IsTimerEnabled);
        }

        public void OnLevelEnd()
        {
            _levelController.SetPlayerAndHelpersHappy(false);
            _gameplayPanelController.gameObject.SetActive(false);
            _finishPanel.gameObject.SetActive(true);
            _finishPanel.Init(_levelController);
        }

        /// <summary>
        /// Moves the UI element under the helper canvas and places it over a world point as seen by
        /// the given camera.
        /// </summary>
        public void SetObjectToScene(RectTransform rectTransform, Vector3 worldPosition, Camera camera)
        {
            rectTransform.SetParent(_helperRectTransform);
            rectTransform.anchoredPosition = WorldPositionToCanvas(worldPosition, camera);
        }

        private Vector2 WorldPositionToCanvas(Vector3 worldPosition, Camera camera)
        {
            // Screen pixels divided by the scale factor give canvas units from the bottom-left
            // corner, and subtracting half the canvas size makes them relative to the centre. This
            // matches anchoredPosition for elements anchored at the centre. Example: a 1920x1080
            // canvas at scale 1 maps screen point (960, 540) to (0, 0). The depth is dropped by
            // the Vector2 conversion.
            Vector2 tempPosition = camera.WorldToScreenPoint(worldPosition);
            tempPosition = tempPosition / _helperCanvas.scaleFactor - _helperRectTransform.sizeDelta * 0.5f;
            return tempPosition;
        }
    }
}
