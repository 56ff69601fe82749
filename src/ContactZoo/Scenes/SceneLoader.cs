/*
 * Drives a loading screen. On Awake it shows the localized loading text and starts an additive
 * load of the scene index held by the scene load manager. It animates dots until the load
 * finishes, then asks the manager to close the loading screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;
using ContactZoo.Translate;


namespace ContactZoo.Scenes
{
    public class SceneLoader : MonoBehaviour
    {
        #region FIELDS

        [SerializeField]
        private TextMeshProUGUI _loadingTextContainer;

        private string _loadingText;

        #endregion

        #region METHODS

        private void Awake()
        {
            _loadingText = GlobalSingleton<LocalizationService>.Instance.GetTextByKey("LOADING");
            _loadingTextContainer.text = _loadingText;
            StartCoroutine(LoadNewScene(GameSettings.SceneLoadManager.NextSceneIndex));
        }

        private IEnumerator LoadNewScene(int sceneIndex)
        {
            // The load starts only after one second, so the screen stays up at least that long.
            yield return new WaitForSeconds(1);

            AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneIndex, LoadSceneMode.Additive);

            int loadingIterator = 0;
            _loadingTextContainer.SetText(_loadingText);
            // Each 0.1-second tick appends a dot. On the third tick the counter passes 2 and the
            // text resets in the same step, so the screen shows one dot, two dots, then none.
            while (!asyncLoad.isDone)
            {
                _loadingTextContainer.text += ".";
                loadingIterator++;
                if(loadingIterator > 2)
                {
                    loadingIterator = 0;
                    _loadingTextContainer.SetText(_loadingText);
                }
                Debug.Log(asyncLoad.progress);
                
                yield return new WaitForSeconds(0.1f);
            }

            GameSettings.SceneLoadManager.CloseLoadingScreen();
        }

        #endregion
    }
}
