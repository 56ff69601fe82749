/*
 * Entry-point component: loads the save, sets the window mode, then plays the logo fade or goes
 * straight on. OnFadeEnds loads the sound banks and applies the saved sound and music volumes. It
 * then loads the main menu and starts the menu music once that load finishes.
 */
using ContactZoo.Saving;
using ContactZoo.Sound;
using UnityEngine;

namespace ContactZoo
{
    public class Startup: MonoBehaviour
    {
        [SerializeField]
        private FadeLogo _fadeLogo;

        [SerializeField]
        private bool _playLogo = true;

        private void Awake()
        {
            // The save is loaded first because the screen mode and the volumes below are read from
            // it.
            SaveManager.Instance.Load();

            Resolution currentResolution = Screen.currentResolution;

            if (SaveManager.Instance.SaveData.IsFullScreen)
                Screen.SetResolution(currentResolution.width, currentResolution.height, true);
            else
            {
                // Windowed mode uses half the desktop size, with a floor of 800x600. For 1920x1080
                // this gives 960x540; since 540 is below 600, the window becomes 800x600.
                int width = currentResolution.width / 2;
                int height = currentResolution.height / 2;
                
                if (width < 800 || height < 600)
                {
                    width = 800;
                    height = 600;
                }
                    
                Screen.SetResolution(width, height, false);
            }

            // With the logo turned off, OnFadeEnds runs at once during Awake.
            if (_playLogo)
            {
                _fadeLogo.PlayFade();
            }
            else
            {
                OnFadeEnds();
            }
        }

        public void OnFadeEnds()
        {
            GlobalSingleton<WwiseAudioLoaderService>.Instance.LoadBank("MainSoundBank");
            GlobalSingleton<WwiseAudioLoaderService>.Instance.LoadBank("MusicMenu");

            // A muted channel sends 0 and ignores its saved level, so the saved value is kept for
            // when it is turned on again.
            GlobalSingleton<WwiseAudioControlService>.Instance.SetFloatValue("SoundLevel",
                (SaveManager.Instance.SaveData.IsSoundActive
                    ? SaveManager.Instance.SaveData.SoundValue
                    : 0f));
            
            GlobalSingleton<WwiseAudioControlService>.Instance.SetFloatValue("MusicLevel",
                (SaveManager.Instance.SaveData.IsMusicActive
                    ? SaveManager.Instance.SaveData.MusicValue
                    : 0f));
            
            // The menu music starts only after the main menu scene has loaded.
            GameSettings.SceneLoadManager.LoadMainMenu(() =>
            {
                GlobalSingleton<WwiseAudioControlService>.Instance.TriggerMusicEvent(GameSettings.GameConfig.MenuMusic);
            });
        }
    }
}
