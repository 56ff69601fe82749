using ContactZoo;
using ContactZoo.Controllers;
using ContactZoo.Level;
using ContactZoo.Menu;
using ContactZoo.Minigames;
using ContactZoo.Pathfinding;
using ContactZoo.Scenes;
using ContactZoo.UI;
using UnityEngine;
using UnityEngine.UI;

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
                // The cheat buttons sit on their own canvas, hidden until Ctrl + A.
                GameObject cheatCanvas = Inactive("CheatCanvas");
                CheatPanel cheats = new GameObject("CheatPanel").AddComponent<CheatPanel>();
                Engine.SetField(cheats, "_buttonCanvas", cheatCanvas);
                Engine.SetField(cheats, "_moneyButton", Child<Button>(cheatCanvas, "MoneyButton"));
                Engine.SetField(cheats, "_levelButton", Child<Button>(cheatCanvas, "LevelButton"));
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
                // The level-controller prefab that the level's type picks is spawned at Start.
                PlaySceneController play = new GameObject("PlayScene").AddComponent<PlaySceneController>();
                Engine.SetField(play, "_standardLevelControllerPrefab",
                    Resources.Load<GameObject>("Prefabs/Level/StandardLevelController").GetComponent<StandardLevelController>());
                Engine.SetField(play, "_tutorialLevelControllerPrefab",
                    Resources.Load<GameObject>("Prefabs/Level/TutorialLevelController").GetComponent<TutorialLevelController>());
                Engine.SetField(play, "_bonusLevelControllerPrefab",
                    Resources.Load<GameObject>("Prefabs/Level/BonusLevelController").GetComponent<BonusLevelController>());
                // Layer 8 holds the level's obstacles (the table and the stations): the path goes around them.
                Engine.SetField(new GameObject("Grid").AddComponent<GridBase>(), "_layerMask", (LayerMask)(1 << 8));
                new GameObject("Pathfinding").AddComponent<PathfindController>();
                SpecialEffectController effects = new GameObject("SpecialEffects").AddComponent<SpecialEffectController>();
                Engine.SetField(effects, "_mingameResult", Resources.Load<MinigameResult>("Prefabs/Minigames/MinigameResult"));
                Engine.SetField(effects, "_minigameReaction", Resources.Load<MinigameResult>("Prefabs/Minigames/MinigameReaction"));
                // The minigame canvas follows the game camera, a hundred UI units to a world unit.
                new GameObject("MinigamePanels").AddComponent<MinigamePanelController>().transform.localScale = Vector3.one * 0.01f;
            });
            Engine.RegisterScene(4, "Chapters", () =>
            {
                Engine.SetField(new GameObject("Chapters").AddComponent<ChapterController>(), "_chapterObjectPrefab",
                    Resources.Load<ContactZoo.Chapter.ChapterObject>("Prefabs/Map/ChapterObject"));
                Object.Instantiate(Resources.Load<GameObject>("Prefabs/Map/LevelResultsPanel")).name = "LevelResultsPanel";
                new GameObject("BackButton").AddComponent<BackButton>();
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

        private static T Child<T>(GameObject parent, string name) where T : Component
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child.AddComponent<T>();
        }

        private static T Closed<T>() where T : Component
        {
            return Inactive(typeof(T).Name).AddComponent<T>();
        }
    }
}
