/*
 * Debug panel that survives scene loads and is shown or hidden by pressing A while a Control or
 * Command key is held. One button adds 10000 money to the current save and writes it; the other
 * flips the levels cheat flag. Both then hide the panel and load the chapters scene, switching to
 * the menu music banks once that scene has loaded.
 */
using ContactZoo.Saving;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ContactZoo.Sound;

namespace ContactZoo
{
    public class CheatPanel : MonoBehaviour
    {
        private bool _isCtrlPressed = false;
        private bool _isAPressed = false;
        #region	VARIABLES
        #region UNITY COMPONENTS

        [SerializeField] private GameObject _buttonCanvas;
        [SerializeField] private Button _moneyButton = null;
        [SerializeField] private Button _levelButton = null;

        #endregion

        #endregion

        #region BEHAVIOUR METHODS
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
            // The canvas is marked as well, so the buttons carry over across scene loads together
            // with this component.
            DontDestroyOnLoad(_buttonCanvas);
            _moneyButton.onClick.AddListener(OnMoneyClick);
            _levelButton.onClick.AddListener(OnLevelsClick);
        }

        private void Update()
        {
            _isCtrlPressed = Input.GetKey(KeyCode.LeftControl) ||
                Input.GetKey(KeyCode.RightControl) ||
                Input.GetKey(KeyCode.LeftCommand) ||
                Input.GetKey(KeyCode.RightCommand);
            // GetKeyUp is true only on the frame A is released, so each press toggles the panel
            // once while the modifier is held.
            _isAPressed = Input.GetKeyUp(KeyCode.A);

            if(_isCtrlPressed && _isAPressed)
            {
                _buttonCanvas.SetActive(!_buttonCanvas.activeSelf);
            }
        }

        private void OnMoneyClick()
        {
            SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.PlayerSave.Money += 10000;
            // Saved before the scene change so the added money persists.
            SaveManager.Instance.Save();
            _buttonCanvas.gameObject.SetActive(false);
            GameSettings.SceneLoadManager.LoadChaptersScene(() =>
            {
                // Runs after the chapters scene loads: loads the menu music bank, starts menu
                // music, and unloads the gameplay and minigame banks.
                WwiseAudioLoaderService.Instance.LoadBank("MusicMenu");
                WwiseAudioControlService.Instance.TriggerMusicEvent(GameSettings.GameConfig.MenuMusic);
                WwiseAudioLoaderService.Instance.UnloadBank("GameplaySounds");
                WwiseAudioLoaderService.Instance.UnloadBank("MinigameSounds");
            });
        }

        private void OnLevelsClick()
        {
            GameSettings.IsLevelsCheat = !GameSettings.IsLevelsCheat;
            _buttonCanvas.gameObject.SetActive(false);
            GameSettings.SceneLoadManager.LoadChaptersScene(() =>
            {
                WwiseAudioLoaderService.Instance.LoadBank("MusicMenu");
                WwiseAudioControlService.Instance.TriggerMusicEvent(GameSettings.GameConfig.MenuMusic);
                WwiseAudioLoaderService.Instance.UnloadBank("GameplaySounds");
                WwiseAudioLoaderService.Instance.UnloadBank("MinigameSounds");
            });
        }
        #endregion
    }
}
