/*
 * Pauses the game and mutes audio when the application loses focus. When focus returns, it
 * restores the previous time scale and the saved sound and music levels. Awake keeps this object
 * alive across scene loads, so the handler keeps running after scene changes.
 */
using ContactZoo.Saving;
using ContactZoo.Sound;
using UnityEngine;

namespace ContactZoo
{
    public class ApplicationFocusController : MonoBehaviour
    {
        private float _oldTimeScale = 1;

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        void OnApplicationFocus(bool focus)
        {
            if (focus)
            {
                Time.timeScale = _oldTimeScale;
                // Levels are read from the save data rather than remembered here, so a channel
                // switched off in the save comes back at 0.
                GlobalSingleton<WwiseAudioControlService>.Instance.SetFloatValue("SoundLevel",
                    SaveManager.Instance.SaveData.IsSoundActive ? SaveManager.Instance.SaveData.SoundValue : 0);
                GlobalSingleton<WwiseAudioControlService>.Instance.SetFloatValue("MusicLevel",
                    SaveManager.Instance.SaveData.IsMusicActive ? SaveManager.Instance.SaveData.MusicValue : 0);
            }
            else
            {
                // Stored before zeroing, so a time scale other than 1, such as 0.5, returns
                // unchanged on refocus.
                _oldTimeScale = Time.timeScale;
                Time.timeScale = 0;
                GlobalSingleton<WwiseAudioControlService>.Instance.SetFloatValue("SoundLevel", 0);
                GlobalSingleton<WwiseAudioControlService>.Instance.SetFloatValue("MusicLevel", 0);
            }
        }
    }
}
