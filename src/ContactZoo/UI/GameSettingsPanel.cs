/*
 * A settings dialog that also pauses the game, since Toggle sets Time.timeScale to 0 while it is
 * shown. Sound and music each pair a slider with an on/off button. Wwise receives the slider value
 * when the channel is on and 0 when it is off, and the save data is changed in memory and written
 * to disk when the panel closes. Replay and quit first ask through the shared ConfirmPanel, then
 * restore normal time, load the next scene's sound bank and unload the old ones. Init adds
 * listeners without clearing them, so each further call adds another copy of every handler.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using ContactZoo.Saving;
using ContactZoo.Sound;
using ContactZoo.Level;

namespace ContactZoo.UI
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(Image))]
    public class GameSettingsPanel : ZooPanel
    {
        [SerializeField]
        private Button _closeButton;
        [SerializeField]
        private Button _replayButton;
        [SerializeField]
        private Button _quitButton;

        [SerializeField]
        private Slider _soundSlider;
        [SerializeField]
        private Slider _musicSlider;

        [SerializeField]
        private VolumeButton _soundButton;
        [SerializeField]
        private VolumeButton _musicButton;

        [SerializeField]
        private ConfirmPanel _confirmPanel;  

        public void Init()
        {
            _soundButton.Init(SaveManager.Instance.SaveData.IsSoundActive, (bool isTurnedOn) => 
            {
                // Turning a channel back on restores the current slider value rather than a fixed
                // level.
                WwiseAudioControlService.Instance.SetFloatValue("SoundLevel", isTurnedOn ? _soundSlider.value : 0);
                SaveManager.Instance.SaveData.IsSoundActive = isTurnedOn;
            });

            _musicButton.Init(SaveManager.Instance.SaveData.IsMusicActive, (bool isTurnedOn) => 
            {
                WwiseAudioControlService.Instance.SetFloatValue("MusicLevel", isTurnedOn ? _musicSlider.value : 0);
                SaveManager.Instance.SaveData.IsMusicActive = isTurnedOn;
            });

            // Slider values are set before the listeners are attached, so loading them does not
            // trigger OnSoundChange or OnMusicChange.
            _soundSlider.value = SaveManager.Instance.SaveData.SoundValue;
            _musicSlider.value = SaveManager.Instance.SaveData.MusicValue;

            _soundSlider.onValueChanged.AddListener(OnSoundChange);
            _musicSlider.onValueChanged.AddListener(OnMusicChange);
            _closeButton.onClick.AddListener(delegate 
            {
                SaveManager.Instance.Save();
                Toggle(false);
            });

            _replayButton.onClick.AddListener(OnReplayButtonClick);

            _quitButton.onClick.AddListener(OnQuitButtonClick);
        }

        public void ToggleReplayButton(bool show)
        {
            _replayButton.gameObject.SetActive(show);
        }

        private void OnMusicChange(float volume)
        {
            // Moving the slider while music is off stores the new volume but keeps Wwise at 0
            // until the button turns it on.
            WwiseAudioControlService.Instance.SetFloatValue("MusicLevel", SaveManager.Instance.SaveData.IsMusicActive ? volume : 0);
            SaveManager.Instance.SaveData.MusicValue = volume;
        }

        private void OnSoundChange(float volume)
        {
            WwiseAudioControlService.Instance.SetFloatValue("SoundLevel", SaveManager.Instance.SaveData.IsSoundActive ? volume : 0);
            SaveManager.Instance.SaveData.SoundValue = volume;
        }

        public override void OnPointerClick(PointerEventData eventData)
        {
            // A backdrop click acts like the close button, so it also saves.
            if (eventData.pointerEnter == gameObject)
                _closeButton.onClick.Invoke();
        }

        private void OnReplayButtonClick()
        {
            string text = GlobalSingleton<Translate.LocalizationService>.Instance.GetTextByKey("REPLAY_CONFIRM_TEXT");
            _confirmPanel.Init(text, () => ReplayLevel(), () =>
            {
                // This deny action only hides the confirm panel and keeps its listeners, unlike
                // ConfirmPanel's default deny.
                _confirmPanel.Toggle(false);
            });
            _confirmPanel.Toggle(true);
        }

        private void OnQuitButtonClick()
        {
            string text = GlobalSingleton<Translate.LocalizationService>.Instance.GetTextByKey("QUIT_CONFIRM_TEXT");
            _confirmPanel.Init(text, () => QuitToChapters(), () =>
            {
                _confirmPanel.Toggle(false);
            });
           
            _confirmPanel.Toggle(true);
        }

        private void QuitToChapters()
        {
            // Time.timeScale survives scene loads, so the pause from Toggle must be undone before
            // leaving.
            Time.timeScale = 1;

            // The menu bank is loaded before the scene change. The gameplay banks are unloaded
            // only in the callback handed to the loader, together with starting the menu music.
            GlobalSingleton<WwiseAudioLoaderService>.Instance.LoadBank("MusicMenu");
            GameSettings.SceneLoadManager.LoadChaptersScene(() => 
            {
                GlobalSingleton<WwiseAudioControlService>.Instance.TriggerMusicEvent(GameSettings.GameConfig.MenuMusic);

                GlobalSingleton<WwiseAudioLoaderService>.Instance.UnloadBank("GameplaySounds");
                GlobalSingleton<WwiseAudioLoaderService>.Instance.UnloadBank("MinigameSounds");
            });
        }

        private void ReplayLevel()
        {
            Time.timeScale = 1;

            // Mirrors QuitToChapters: the gameplay banks load first, and the loader's callback
            // stops menu music and unloads the menu bank.
            GlobalSingleton<WwiseAudioLoaderService>.Instance.LoadBank("GameplaySounds");
            GlobalSingleton<WwiseAudioLoaderService>.Instance.LoadBank("MinigameSounds");
            GameSettings.SceneLoadManager.LoadGameScene(() => 
            {
                GlobalSingleton<WwiseAudioControlService>.Instance.StopMusicEvent(GameSettings.GameConfig.MenuMusic);
                GlobalSingleton<WwiseAudioLoaderService>.Instance.UnloadBank("MusicMenu");
            });
        }

        public override void Toggle(bool show)
        {
            // Shown means paused (0) and hidden means normal speed (1), whichever way the panel is
            // closed.
            Time.timeScale = show ? 0 : 1;
            base.Toggle(show);
        }
    }
}
