using ContactZoo;
using ContactZoo.Controllers;
using ContactZoo.Level;
using ContactZoo.Menu;
using ContactZoo.Pathfinding;
using ContactZoo.Scenes;
using ContactZoo.UI;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The build's scenes by index, as Unity's build settings would hold them: each scene's root
    /// objects and the values the scene gives their fields. Unset references are filled by the
    /// stand-in, as a scene's own child objects would be; panels that a scene holds closed are
    /// made here, inactive, and the fill hands them to the fields of their type.
    /// </summary>
    public static class GameScenes
    {
        public static void Register()
        {
            Engine.RegisterScene(0, "Startup", () =>
            {
                // The logo's fade has no art here, so the scene skips it.
                Engine.SetField(new GameObject("Startup").AddComponent<Startup>(), "_playLogo", false);
                new GameObject("ApplicationFocus").AddComponent<ApplicationFocusController>();
                Engine.SetField(new GameObject("CheatPanel").AddComponent<CheatPanel>(), "_buttonCanvas", Inactive("CheatCanvas"));
            });
            Engine.RegisterScene(1, "MainMenu", () =>
            {
                new GameObject("MainMenu").AddComponent<MainMenuController>();
                Closed<SettingsPanel>();
                Closed<ConfirmPanel>();
                Closed<CreateProfilePanel>();
                Closed<ProfileListPanel>();
                Engine.SetField(Object.FindObjectOfType<MainMenuController>(), "_expertModeInfoPanel", Closed<ZooPanel>());
                Engine.SetField(Object.FindObjectOfType<MainMenuController>(), "_congratulationsPanel", Closed<ZooPanel>());
            });
            Engine.RegisterScene(2, "Loader", () => new GameObject("Loader").AddComponent<SceneLoader>());
            Engine.RegisterScene(3, "Game", () =>
            {
                new GameObject("PlayScene").AddComponent<PlaySceneController>();
                new GameObject("Grid").AddComponent<GridBase>();
                new GameObject("Pathfinding").AddComponent<PathfindController>();
                new GameObject("SpecialEffects").AddComponent<SpecialEffectController>();
                new GameObject("MinigamePanels").AddComponent<MinigamePanelController>();
            });
            Engine.RegisterScene(4, "Chapters", () =>
            {
                new GameObject("Chapters").AddComponent<ChapterController>();
                Closed<SettingsPanel>();
                Closed<ConfirmPanel>();
            });
        }

        private static GameObject Inactive(string name)
        {
            GameObject gameObject = new GameObject(name);
            gameObject.SetActive(false);
            return gameObject;
        }

        private static T Closed<T>() where T : Component
        {
            return Inactive(typeof(T).Name).AddComponent<T>();
        }
    }
}
