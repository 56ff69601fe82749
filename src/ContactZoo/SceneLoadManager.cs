/*
 * Routes every scene change through a loader scene. A public load method stores a callback and the
 * target index in NextSceneIndex, then loads the loader scene; the target itself is not loaded
 * here. CloseLoadingScreen unloads the loader scene and runs the stored callback once, clearing it
 * so a second close does not repeat it.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ContactZoo
{
    public class SceneLoadManager
    {
        private const int MAIN_MENU_INDEX = 1;
        private const int LOADER_INDEX = 2;
        private const int GAME_SCENE_INDEX = 3;
        private const int CHAPTERS_SCENE_INDEX = 4;

        /// <summary>
        /// Holds one pending callback only; a new load before CloseLoadingScreen replaces it.
        /// </summary>
        private Action _callbackAfterLoad;

        public int NextSceneIndex { get; private set; }

        private void LoadScene(int sceneIndex)
        {
            NextSceneIndex = sceneIndex;
            LoadNextScene();
        }

        public void LoadChaptersScene(Action callback)
        {
            _callbackAfterLoad = callback;
            LoadScene(CHAPTERS_SCENE_INDEX);
        }

        public void LoadGameScene(Action callback)
        {
            _callbackAfterLoad = callback;
            LoadScene(GAME_SCENE_INDEX);
        }

        public void LoadMainMenu(Action callback)
        {
            _callbackAfterLoad = callback;
            LoadScene(MAIN_MENU_INDEX);
        }

        private void LoadNextScene()
        {
            SceneManager.LoadScene(LOADER_INDEX);
        }

        public void CloseLoadingScreen()
        {
            SceneManager.UnloadSceneAsync(LOADER_INDEX);

            if (_callbackAfterLoad != null)
            {
                _callbackAfterLoad();
                _callbackAfterLoad = null;
            }
        }
    }
}
