/*
 * Builds the chapter map when the play scene starts. For each chapter in the current list it
 * spawns a background sized to the canvas and the chapter's own object. A chapter is unlocked only
 * when every non-bonus level of the chapter before it is done, or when the level cheat is on. A
 * slider then drives SetChapterUI, which makes the chosen chapter current and updates its name and
 * comic buttons. Awake finally plays the current chapter's begin or end comic once per save,
 * storing the shown flag first. Starting the chapter's automatic first level can follow.
 */
using UnityEngine;
using UnityEngine.Events;
using ContactZoo.Level;
using ContactZoo.Cameras;
using ContactZoo.Saving;
using ContactZoo.Sound;
using ContactZoo.UI;
using ContactZoo.Configs;
using System.Linq;
using ContactZoo.Chapter;
using TMPro;
using UnityEngine.UI;
using ContactZoo.Translate;

namespace ContactZoo.Controllers
{
    /// <summary>
    /// Класс контроллера игровой глобальной карты в случае, если этот контроллер присутствует на сцене
    /// (это варианты PlayScene)
    /// </summary>
    public class ChapterController : MonoBehaviour
    {
        [SerializeField]
        private RectTransform _chapterContainer;
        /// <summary>
        /// Handed to every spawned chapter's Init rather than instantiated here.
        /// </summary>
        [SerializeField]
        private ChapterObject _chapterObjectPrefab;
        /// <summary>
        /// Hosts comic playback. Awake and SetChapterUI both replace the listeners on its
        /// ComicsController.OnComicsEnd, so the handler added last decides what closing a comic
        /// does.
        /// </summary>
        [SerializeField]
        private ChapterUIManager _chapterUIManager;
        [SerializeField]
        private LevelResultsPanel _levelResultsPanel;
        [SerializeField]
        private SettingsPanel _settingsPanel;
        [SerializeField]
        private ChapterSlider _chapterSlider;
        /// <summary>
        /// Instantiated once per chapter as the parent of that chapter's object, taking its sprite
        /// from the chapter theme.
        /// </summary>
        [SerializeField]
        private Image _chapterBackgroundPrefab;
        [SerializeField]
        private RectTransform _rootCanvasTransform;
        [SerializeField]
        private TextMeshProUGUI _chapterNameText;
        /// <summary>
        /// Its sizeDelta sets the width and height of every chapter background.
        /// </summary>
        [SerializeField]
        private RectTransform _canvasRect;
        [SerializeField]
        private Button _beginComicsButton;
        [SerializeField]
        private Button _endComicsButton;
        [SerializeField]
        private GameObject _expertModeLabel;

        /// <summary>
        /// Позиция для камеры на карте
        /// </summary>
        private readonly Vector3 CAMERA_POSITION = new Vector3(0, 0, -10);
    
        /// <summary>
        /// Метод, вызывающийся при старте сцены
        /// </summary>
        void Awake ()
        {
            _settingsPanel.Init();
            
            _expertModeLabel.SetActive(GameSettings.IsHardMode);
            
            // Must run before CurrentChapter is read, since the loop and the comic checks below
            // compare against that chapter.
            GameSettings.SelectLastChapter();
            
            var currentChapterConfig = GameSettings.CurrentChapter;

            // Stays 0 when the current chapter is not found in the list, so the first chapter is
            // shown.
            int currentChapterIndex = 0;
        
            int index = 0;            
        
            foreach(var chapterConfig in GameSettings.ChaptersList.CurrentChapters)
            {
                if (chapterConfig == currentChapterConfig)
                {
                    currentChapterIndex = index;
                }
                
                // Created and sized under the root canvas, then moved into the container by
                // SetParent, which keeps world position by default.
                var chapterBackground = Instantiate(_chapterBackgroundPrefab, _rootCanvasTransform);
                     
                chapterBackground.sprite = chapterConfig.Theme.ChapterBackgroundImage;
                
                var chapterBackgroundTransform = chapterBackground.GetComponent<RectTransform>();

                chapterBackgroundTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
                    _canvasRect.sizeDelta.x);
                
                chapterBackgroundTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical,
                    _canvasRect.sizeDelta.y);

                chapterBackgroundTransform.SetParent(_chapterContainer);
                
                var spawnedChapter = Instantiate(chapterConfig.ChapterObject, chapterBackgroundTransform);

                // The first chapter is always open; later chapters are checked against their
                // predecessor below.
                bool isCurrentChapterOpened = (index == 0 || GameSettings.IsLevelsCheat);

                // grant access at the chapter if previous chapter is done
                if (index != 0)
                {
                    var prevChapterConfig = GameSettings.ChaptersList.CurrentChapters[index - 1];

                    var chapterSave = SaveManager.Instance.SaveData.CurrentProfile.CurrentSave
                        .Progress[prevChapterConfig.ID].ChapterProgress;
                    
                    // True when no non-bonus level of the previous chapter is unfinished. Levels
                    // [done, done, bonus undone] open it, [done, undone] do not, and a chapter
                    // with only bonus levels opens it too.
                    isCurrentChapterOpened = 
                        !chapterSave.Where(x => !x.IsBonus).Any(y => !y.IsDone)
                            || GameSettings.IsLevelsCheat;
                }
                
                spawnedChapter.Init(chapterConfig, _chapterObjectPrefab, _levelResultsPanel,
                    isCurrentChapterOpened);

                index++;
            }
            
            // The slider's top index is the count minus one, so 3 chapters give 0..2. SetChapterUI
            // is passed as its callback.
            _chapterSlider.Init(GameSettings.ChaptersList.CurrentChapters.Length - 1, 
                currentChapterIndex, SetChapterUI);
            
            // Called directly so the name and buttons match the current chapter from the start. It
            // also sets OnComicsEnd handlers that the comic branch below may replace.
            SetChapterUI(currentChapterIndex);

            GlobalSingleton<GameCameraController>.Instance.transform.position = CAMERA_POSITION;
            
            // Stopping before playing restarts the environment event on the map.
            GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Stop_Environment");
            GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_Environment");
            
            // Hidden by default; only the comic branches below show it again.
            _chapterUIManager.Toggle(false);
            
            // With the level cheat on, neither comic plays and no comic flag is written.
            if (!SaveManager.Instance.SaveData.CurrentProfile.CurrentSave
                    .Progress[currentChapterConfig.ID].IsBeginComicsShown
                && !GameSettings.IsLevelsCheat) // if comics wasn't shown yet
            {
                // The flag is saved before the comic plays, so leaving mid-comic does not replay
                // it.
                SaveManager.Instance.SaveData.CurrentProfile.CurrentSave
                    .Progress[currentChapterConfig.ID].IsBeginComicsShown = true;
                
                SaveManager.Instance.Save();
                
                // if current chapter has begin comics
                if (currentChapterConfig.BeginComics != null)
                {
                    // show and initialize comics
                    _chapterUIManager.Toggle(true);
                    
                    _chapterUIManager.Init(currentChapterConfig.BeginComics); 
                    
                    // at comics end we start first level on the chapter and hide UI for further controlling
                    _chapterUIManager.ComicsController.OnComicsEnd.RemoveAllListeners();
                    _chapterUIManager.ComicsController.OnComicsEnd.AddListener((isEndComics) =>
                    {
                        // Only closing a begin comic continues to the first level or hides the UI;
                        // the end-comic flag is ignored here.
                        if (!isEndComics)
                        {
                            if (currentChapterConfig.AutoFirstLevel != null)
                            {
                                StartAutoFirstLevel(currentChapterConfig);
                            }
                            else
                            {
                                _chapterUIManager.Toggle(false);
                            }
                        }
                    });
                }
                else
                {
                    // With no begin comic the first level starts at once. StartAutoFirstLevel
                    // itself does nothing when AutoFirstLevel is null.
                    StartAutoFirstLevel(currentChapterConfig);
                } 
            }
            else if (!SaveManager.Instance.SaveData.CurrentProfile.CurrentSave
                .Progress[currentChapterConfig.ID].IsEndComicsShown) // if end comics wasn't shown yet
            {
                // check for completed levels amount for the chapter
                if (!(SaveManager.Instance.SaveData.CurrentProfile.CurrentSave
                        .Progress[currentChapterConfig.ID].ChapterProgress
                        .Where(x => !x.IsBonus).Any(x => !x.IsDone))
                    && !GameSettings.IsLevelsCheat)
                {
                    // Reached only when every non-bonus level of the current chapter is done, so
                    // the end comic plays once after the chapter is finished.
                    SaveManager.Instance.SaveData.CurrentProfile.CurrentSave
                        .Progress[currentChapterConfig.ID].IsEndComicsShown = true;
                
                    SaveManager.Instance.Save();
                
                    // if current chapter has end comics
                    if (currentChapterConfig.EndComics != null)
                    {
                        // show and initialize comics
                        _chapterUIManager.Toggle(true);
                    
                        _chapterUIManager.Init(currentChapterConfig.EndComics);

                        // at comics end return to main menu
                        _chapterUIManager.ComicsController.OnComicsEnd.AddListener((isEndComics) =>
                        {
                            // Closing the end comic returns to the main menu. This branch adds the
                            // handler without clearing the close handler set by SetChapterUI.
                            GameSettings.SceneLoadManager.LoadMainMenu(null);
                        });
                    }
                    
                }
            }
        }

        /// <summary>
        /// Makes the chapter's automatic first level current and loads the gameplay, gameplay-sound
        /// and minigame banks. It then loads the game scene with a callback that stops the menu
        /// music and unloads the menu music bank.
        /// </summary>
        private void StartAutoFirstLevel(IChapterConfig config)
        {
            if (config.AutoFirstLevel != null)
            {
                GameSettings.SetLevel(config.AutoFirstLevel);
                        
                GlobalSingleton<WwiseAudioLoaderService>.Instance.LoadBank("MusicGameplay");
                        GlobalSingleton<WwiseAudioLoaderService>.Instance.LoadBank("GameplaySounds"); 
                        GlobalSingleton<WwiseAudioLoaderService>.Instance.LoadBank("MinigameSounds");

                        GameSettings.SceneLoadManager.LoadGameScene(() =>
                        {
                            GlobalSingleton<WwiseAudioControlService>.Instance
                                .StopMusicEvent(GameSettings.GameConfig.MenuMusic);
                    
                            GlobalSingleton<WwiseAudioLoaderService>.Instance
                                .UnloadBank("MusicMenu");
                        });
            }
        }
        
        /// <summary>
        /// Метод, отвечающий за выбор главы
        /// </summary>
        /// <param name="index">Индекс новой главы</param>
        private void SetChapterUI(int index)
        {
            // index comes from the slider or from Awake, so it is expected to lie between 0 and
            // the last chapter index.
            var chapter = GameSettings.ChaptersList.CurrentChapters[index];
            
            GameSettings.SetChapter(chapter);

            bool isChapterOpened = true;

            // grant access at the chapter if previous chapter is done
            if (index != 0)
            {
                var prevChapterConfig = GameSettings.ChaptersList.CurrentChapters[index - 1];
                
                var chapterSave = SaveManager.Instance.SaveData.CurrentProfile.CurrentSave
                    .Progress[prevChapterConfig.ID].ChapterProgress;
                
                // Same unlock rule as Awake but without the level cheat, so the begin comic button
                // stays hidden for locked chapters even when cheating.
                isChapterOpened = 
                    !chapterSave.Where(x => !x.IsBonus).Any(y => !y.IsDone);
            }

            string chapterNameText = GlobalSingleton<LocalizationService>.Instance
                .GetTextByKey(chapter.Name);

            // Falls back to the raw Name key when the localization lookup gives null or empty
            // text.
            if (string.IsNullOrEmpty(chapterNameText))
            {
                chapterNameText = chapter.Name;
            }
            
            _chapterNameText.SetText(chapterNameText);
            
            if (chapter.BeginComics != null && isChapterOpened)
            {
                _beginComicsButton.gameObject.SetActive(true);
                
                _beginComicsButton.onClick.RemoveAllListeners();
                _beginComicsButton.onClick.AddListener(() =>
                {
                    _chapterUIManager.Toggle(true);
                    
                    // The second argument is false here and true for the end comic, which marks
                    // this as the begin comic.
                    _chapterUIManager.ComicsController.Init(chapter.BeginComics, false);
                });

                // Clearing here also removes the auto first level handler from Awake; Awake clears
                // this close handler in turn when it plays the begin comic itself.
                _chapterUIManager.ComicsController.OnComicsEnd.RemoveAllListeners();
                
                _chapterUIManager.ComicsController.OnComicsEnd.AddListener((isEndComics) =>
                {
                    _chapterUIManager.Toggle(false);
                });
                
            }
            else
            {
                _beginComicsButton.gameObject.SetActive(false);
            }

            // Unlike the begin comic button, the end comic button needs a stored, non-null
            // progress entry for this chapter.
            if (chapter.EndComics != null && SaveManager.Instance.SaveData.CurrentProfile.CurrentSave
                    .Progress.ContainsKey(chapter.ID)
                && SaveManager.Instance.SaveData.CurrentProfile.CurrentSave
                    .Progress[chapter.ID] != null)
            {
                // Shown only once every non-bonus level of this chapter is done, the same test
                // Awake uses before playing the end comic.
                if (!SaveManager.Instance.SaveData.CurrentProfile.CurrentSave
                        .Progress[chapter.ID].ChapterProgress
                        .Where(x => !x.IsBonus).Any(x => !x.IsDone))
                {
                    _endComicsButton.gameObject.SetActive(true);
                
                    _endComicsButton.onClick.RemoveAllListeners();

                    _endComicsButton.onClick.AddListener(() =>
                    {
                        _chapterUIManager.Toggle(true);
                    
                        _chapterUIManager.ComicsController.Init(chapter.EndComics, true);
                    });

                    // Replaces the handler set for the begin comic above; both handlers just hide
                    // the UI.
                    _chapterUIManager.ComicsController.OnComicsEnd.RemoveAllListeners();

                    _chapterUIManager.ComicsController.OnComicsEnd.AddListener((isEndComics) =>
                    {
                        _chapterUIManager.Toggle(false);
                    });
                }
                else
                {
                    _endComicsButton.gameObject.SetActive(false);
                }
            }
            else
            {
                _endComicsButton.gameObject.SetActive(false);
            }
        }
    }
}
