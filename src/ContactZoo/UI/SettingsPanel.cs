/*
 * Runs the settings window: sound and music on/off buttons, volume sliders and a fullscreen/window
 * switch, all backed by SaveManager data. Init binds each control to handlers that send a level to
 * the audio service and record the choice in SaveData. A muted channel is sent 0 while its slider
 * value is still stored. Changes are written to disk only when the close button fires or the
 * screen mode switches, and a click outside the inner panel fires the same close button.
 */
using ContactZoo.Saving;
using ContactZoo.Sound;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;
using ContactZoo.Translate;

namespace ContactZoo.UI
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(Image))]
    public class SettingsPanel : ZooPanel
    {
        [SerializeField]
        private Button _closeButton;

        [SerializeField]
        private Slider _soundSlider;

        [SerializeField]
        private Slider _musicSlider;

        [SerializeField]
        private VolumeButton _soundButton;

        [SerializeField]
        private VolumeButton _musicButton;

        [SerializeField]
        private Button _fullScreenButton;

        [SerializeField]
        private TextMeshProUGUI _fullScreenText;
        
        [SerializeField]
        private ConfirmPanel _confirmPanel;

        public void Init()
        {
            // VolumeButton.Init stores this callback after its first Toggle, so it runs only on
            // later clicks. It reads the slider at click time, which by then holds the stored
            // volume set below.
            _soundButton.Init(SaveManager.Instance.SaveData.IsSoundActive, (isTurnedOn) =>
            {
                GlobalSingleton<WwiseAudioControlService>.Instance.SetFloatValue("SoundLevel", isTurnedOn ? _soundSlider.value : 0);
                SaveManager.Instance.SaveData.IsSoundActive = isTurnedOn;
            });

            _musicButton.Init(SaveManager.Instance.SaveData.IsMusicActive, (isTurnedOn) =>
            {
                GlobalSingleton<WwiseAudioControlService>.Instance.SetFloatValue("MusicLevel", isTurnedOn ? _musicSlider.value : 0);
                SaveManager.Instance.SaveData.IsMusicActive = isTurnedOn;
            });

            // The fullscreen controls are optional; without them the panel still handles audio.
            if (_fullScreenButton != null && _fullScreenText != null)
            {
                // The label names the mode to switch to: in fullscreen it shows WINDOW_MODE.
                _fullScreenText.text = GlobalSingleton<LocalizationService>.Instance.GetTextByKey(Screen.fullScreen ? "WINDOW_MODE" : "FULLSCREEN_MODE");
                _fullScreenButton.onClick.AddListener(() =>
                {
                    _confirmPanel.Init(
                    GlobalSingleton<LocalizationService>.Instance.GetTextByKey(Screen.fullScreen ? "WINDOW_CONFIRM" : "FULLSCREEN_CONFIRM"), () =>
                    {
                        TryChangeScreen();
                        // The main menu is reloaded after the switch, so the scene is rebuilt at
                        // the new screen mode.
                        GameSettings.SceneLoadManager.LoadMainMenu(null);
                    }, () =>
                       {
                           _confirmPanel.Toggle(false);
                       });
                    _confirmPanel.Toggle(true);
                });
            }

            // The sliders are set before their listeners are added, so loading the stored values
            // does not trigger OnSoundChange or OnMusicChange.
            _soundSlider.value = SaveManager.Instance.SaveData.SoundValue;
            _musicSlider.value = SaveManager.Instance.SaveData.MusicValue;
            _soundSlider.onValueChanged.AddListener(OnSoundChange);
            _musicSlider.onValueChanged.AddListener(OnMusicChange);
            // The close button saves everything set in this panel; until then, changes live only
            // in SaveData.
            _closeButton.onClick.AddListener(() => { SaveManager.Instance.Save(); });
        }

        /// <summary>
        /// The slider value is stored even when music is off, so unmuting restores it. Example:
        /// volume 0.6 with music off sends 0 and stores MusicValue 0.6.
        /// </summary>
        private void OnMusicChange(float volume)
        {
            GlobalSingleton<WwiseAudioControlService>.Instance.SetFloatValue("MusicLevel", SaveManager.Instance.SaveData.IsMusicActive ? volume : 0);
            SaveManager.Instance.SaveData.MusicValue = volume;
        }

        private void OnSoundChange(float volume)
        {
            GlobalSingleton<WwiseAudioControlService>.Instance.SetFloatValue("SoundLevel", SaveManager.Instance.SaveData.IsSoundActive ? volume : 0);
            SaveManager.Instance.SaveData.SoundValue = volume;
        }

        /// <summary>
        /// Replaces ZooPanel's outside click, which would only Toggle(false), with the close
        /// button, so closing this way also saves.
        /// </summary>
        public override void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.pointerEnter == gameObject) //Нажали за пределами inner панели
            {
                _closeButton.onClick.Invoke();
            }
        }

        /// <summary>
        /// The mode is decided from SaveData.IsFullScreen, not from Screen.fullScreen. Window mode
        /// uses half the current resolution with a floor of 800x600. Example: 1920x1080 gives
        /// 960x540, and since 540 is under 600 the window becomes 800x600.
        /// </summary>
        private void TryChangeScreen()
        {
            bool isLastFullScreen = SaveManager.Instance.SaveData.IsFullScreen;
            SaveManager.Instance.SaveData.IsFullScreen = !isLastFullScreen;
            Resolution res = Screen.currentResolution;
            if (!isLastFullScreen)
            {
                Screen.SetResolution(res.width, res.height, true);
            }
            else
            {
                int width = res.width / 2;
                int height = res.height / 2;
                if (width < 800 || height < 600)
                {
                    width = 800;
                    height = 600;
                }

                Screen.SetResolution(width, height, false);
            }

            SaveManager.Instance.Save();
            // The label uses the new state: after switching to fullscreen it shows WINDOW_MODE.
            _fullScreenText.text = GlobalSingleton<LocalizationService>.Instance.GetTextByKey(!isLastFullScreen ? "WINDOW_MODE" : "FULLSCREEN_MODE");
        }
    }
}
