/*
 * Sets up the main menu scene: it places the shared camera, restarts the environment sound,
 * settles which profile is current and shows the new-game, continue or expert-continue button to
 * match it. Awake takes one of two paths. On a first game entry with no saved profiles, it opens
 * the profile creation panel and builds the profile list only after a profile is made. Otherwise
 * it builds the list and loads the stored current profile at once. InitCurrentProfile is the
 * shared callback for both paths and for the list panel's selection, so button visibility is
 * recomputed on every profile change. Quit, reset and open-folder reuse one confirm panel, and
 * each re-initialises it with its own text and callbacks.
 */
using System;
using ContactZoo.Cameras;
using ContactZoo.Configs;
using ContactZoo.Saving;
using ContactZoo.Sound;
using ContactZoo.UI;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ContactZoo.Translate;

namespace ContactZoo.Menu
{
    public class MainMenuController : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer _background;
        [SerializeField]
        private SettingsPanel _settingsPanel;
        [SerializeField]
        private ConfirmPanel _confirmPanel;
        [SerializeField]
        private ZooPanel _expertModeInfoPanel;
        [SerializeField]
        private ZooPanel _congratulationsPanel;
        [SerializeField]
        private CreateProfilePanel _createProfilePanel;
        [SerializeField]
        private TextMeshProUGUI _profileLabel;
        [SerializeField]
        private ProfileListPanel _profileListPanel;
        [SerializeField]
        private GameObject _mainMenuButtons;
        [SerializeField]
        private GameObject _newGameButton;
        [SerializeField]
        private GameObject _continueGameButton;
        [SerializeField]
        private GameObject _expertContinueGameButton;
        [SerializeField]
        private GameObject _extraButton;
        [SerializeField]
        private GameObject _extraLabel;
        [SerializeField]
        private OpenFolderController _openFolderController;

        /// <summary>
        /// Applied to the shared camera in Awake, replacing whatever position it had before the
        /// menu loaded.
        /// </summary>
        private readonly Vector3 CAMERA_POSITION = new Vector3(0, 0, -10);

        private void Awake()
        {
            // Sets half the visible height in world units, then the position, before resizing the
            // background, so ResizeMenuBackground works from the menu's own camera setup.
            GlobalSingleton<GameCameraController>.Instance.Camera.orthographicSize = 8.4375f;
            GlobalSingleton<GameCameraController>.Instance.transform.position = CAMERA_POSITION;
            GlobalSingleton<GameCameraController>.Instance.ResizeMenuBackground(_background);

            GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Stop_Environment");  // Убираем это на основном меню и меню уровней
            GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_Environment"); // Триггерим    на основном меню и меню уровней
            // Records whether the creation panel took over; when it did, the list is built later
            // in the creation callback instead of below.
            bool isProfileCreationOpened = false;
            // Only a first entry that also has no profiles forces creation; a first entry with
            // profiles already saved takes the normal path below.
            if (SaveManager.Instance.SaveData.IsFirstGameEnter)
            {
                if (SaveManager.Instance.SaveData.ProfileSaves == null || SaveManager.Instance.SaveData.ProfileSaves.Count == 0)
                {
                    // Buttons are set here by hand because InitCurrentProfile does not run until a
                    // profile has been created.
                    _newGameButton.SetActive(true);
                    _continueGameButton.SetActive(false);
                    _expertContinueGameButton.SetActive(false);
                    SaveManager.Instance.SaveData.IsFirstGameEnter = false;
                    // The profile is made current before the list is built, so
                    // ProfileListPanel.Init finds it as CurrentProfile and marks its row selected.
                    _createProfilePanel.Toggle(true, false, (profileSave) =>
                    {
                        InitCurrentProfile(profileSave);
                        SaveManager.Instance.SaveData.SetCurrentProfile(profileSave);
                        _profileListPanel.Init(InitCurrentProfile, OnProfileRename);
                    });
                    isProfileCreationOpened = true;
                }
            }

            if (!isProfileCreationOpened)
            {
                // ProfileListPanel.Init reloads the save through SaveManager.Instance.Load, so the
                // current profile is set up and read only after that reload.
                _profileListPanel.Init(InitCurrentProfile, OnProfileRename);
                SaveManager.Instance.SaveData.SetupCurrentProfile();
                InitCurrentProfile(SaveManager.Instance.SaveData.CurrentProfile);
            }

            // The extra label and button appear only in the collector's edition.
            _extraLabel.SetActive(GameSettings.GameConfig.IsCollectorsEdition);
            _extraButton.SetActive(GameSettings.GameConfig.IsCollectorsEdition);
            _settingsPanel.Init();
        }

        /// <summary>
        /// Makes the profile current, copies its hard flag into GameSettings and shows exactly one
        /// start button. Example: IsFirstEnter false, IsHardModeActive true and not a collector's
        /// edition gives the plain continue button.
        /// </summary>
        private void InitCurrentProfile(ProfileSave profileSave)
        {
            SaveManager.Instance.SaveData.SetCurrentProfile(profileSave);
            GameSettings.IsHardMode = profileSave.IsHard;
            _profileLabel.SetText(profileSave.Name);

            if (profileSave.IsFirstEnter)
            {
                _newGameButton.SetActive(true);
                _continueGameButton.SetActive(false);
                _expertContinueGameButton.SetActive(false);
            }
            else
            {
                _newGameButton.SetActive(false);
                if (profileSave.IsHardModeActive && GameSettings.GameConfig.IsCollectorsEdition)
                {
                    _continueGameButton.SetActive(false);
                    _expertContinueGameButton.SetActive(true);
                }
                else
                {
                    _continueGameButton.SetActive(true);
                    _expertContinueGameButton.SetActive(false);
                }
            }

            // This is a one-time notice: the flag is cleared and saved before the panel opens, so
            // it does not show again for this profile. The collector's edition gets the expert
            // info panel; other editions get the congratulations panel.
            if (profileSave.IsFirstHardModeActive)
            {
                profileSave.IsFirstHardModeActive = false;
                SaveManager.Instance.Save();
                if (GameSettings.GameConfig.IsCollectorsEdition)
                {
                    _expertModeInfoPanel.Toggle(true);
                }
                else
                {
                    _congratulationsPanel.Toggle(true);
                }
            }
        }

        public void OpenMenu()
        {
            _mainMenuButtons.SetActive(true);
        }

        /// <summary>
        /// The settings panel, the confirm panel and the menu buttons take turns on screen, so each
        /// opener hides the others first.
        /// </summary>
        public void OpenSettingsPanel()
        {
            _mainMenuButtons.SetActive(false);
            _confirmPanel.gameObject.SetActive(false);
            _settingsPanel.Toggle(true);
        }

        public void OpenQuitPanel()
        {
            _mainMenuButtons.SetActive(false);
            _settingsPanel.gameObject.SetActive(false);
            string quitText = GlobalSingleton<LocalizationService>.Instance.GetTextByKey("QUIT_CONFIRM_TEXT");
            // Confirm quits the application; cancel restores the menu buttons and closes the
            // panel.
            _confirmPanel.Init(quitText, () => { Application.Quit(); },
                               () =>
                               {
                                   _mainMenuButtons.SetActive(true);
                                   _confirmPanel.Toggle(false);
                               });
            _confirmPanel.Toggle(true);
        }

        /// <summary>
        /// Leaves the menu buttons and settings as they are. The path is resolved by
        /// OpenFolderController against the process working directory.
        /// </summary>
        public void OpenFolder(string path)
        {
            string openText = GlobalSingleton<LocalizationService>.Instance.GetTextByKey("CONFIRM_OPEN");
            _confirmPanel.Init(openText, () =>
            {
                _openFolderController.Open(path);
                _confirmPanel.Toggle(false);
            }, () =>
               {
                   _confirmPanel.Toggle(false);
               });
            _confirmPanel.Toggle(true);
        }

        public void OpenResetGamePanel(bool isExpertMode)
        {
            _mainMenuButtons.SetActive(false);
            _settingsPanel.gameObject.SetActive(false);
            string resetText = GlobalSingleton<LocalizationService>.Instance.GetTextByKey("NEW_GAME_CONFIRM");
            // The confirm callback does not close the panel, because ResetGameClick ends by
            // loading the chapters scene; cancel returns to the menu.
            _confirmPanel.Init(resetText, () => { ResetGameClick(isExpertMode); },
                               () =>
                               {
                                   OpenMenu();
                                   _confirmPanel.Toggle(false);
                               });
            _confirmPanel.Toggle(true);
        }

        /// <summary>
        /// Marks the profile as started and adds a progress entry only for chapters that lack one.
        /// Example: with chapters A and B and only A in progress, only B is saved. The method then
        /// saves, selects the last chapter and loads the chapters scene.
        /// </summary>
        public void NewGameClick()
        {
            SaveManager.Instance.SaveData.CurrentProfile.IsFirstEnter = false;
            foreach (IChapterConfig chapter in GameSettings.ChaptersList.CurrentChapters)
            {
                if (!SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.Progress.ContainsKey(chapter.ID))
                {
                    SaveManager.Instance.SaveChapter(chapter);
                }
            }

            SaveManager.Instance.Save();
            GameSettings.SelectLastChapter();
            GameSettings.SceneLoadManager.LoadChaptersScene(null);
        }

        /// <summary>
        /// The mode is set and the save deleted before NewGameClick, so the progress it checks is
        /// whatever the deletion left.
        /// </summary>
        private void ResetGameClick(bool isExpertMode)
        {
            GameSettings.SetMode(isExpertMode);
            SaveManager.Instance.DeleteSave();
            NewGameClick();
        }

        /// <summary>
        /// Keeps the label and the stored current profile name in step with the current profile,
        /// which may be the renamed one, before saving.
        /// </summary>
        private void OnProfileRename(ProfileSave profileSave)
        {
            string name = SaveManager.Instance.SaveData.CurrentProfile.Name;
            _profileLabel.SetText(name);
            SaveManager.Instance.SaveData.CurrentProfileName = name;
            SaveManager.Instance.Save();
        }
    }
}
