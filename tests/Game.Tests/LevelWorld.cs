using System;
using System.Linq;
using System.Reflection;
using ContactZoo;
using ContactZoo.Chapter;
using ContactZoo.Menu;
using ContactZoo.Saving;
using ContactZoo.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Reaching chapter 1's standard level as a player does: boot, create the first profile, New
    /// Game, the map (its comics seen and the tutorial done, as earlier sessions would have left the
    /// save), the level's play button, scene 3.
    /// </summary>
    public static class LevelWorld
    {
        public const string Level1 = "chapter1_level1";

        /// <summary>`played` gives the save what earlier sessions left in it (money, flags).</summary>
        public static GameSave Start(Action<GameSave> played = null)
        {
            World.Boot();
            World.RunToScene(1);
            CreateProfilePanel create = World.Find<CreateProfilePanel>();
            Get<TMP_InputField>(create, "_inputField").text = "Ann";
            World.Click(Get<Button>(create, "_confirmButton"));
            World.Find<MainMenuController>().NewGameClick();
            GameSave save = SaveManager.Instance.SaveData.CurrentProfile.CurrentSave;
            save.Progress["chapter1"].IsBeginComicsShown = true;
            Level(save, "chapter1_tutorial").IsDone = true;
            played?.Invoke(save);
            SaveManager.Instance.Save();
            World.RunToScene(4);

            ChapterNode node = UnityEngine.Object.FindObjectsOfType<ChapterNode>().Single(n => n.LevelConfig.ID == Level1);
            World.Click(Get<Button>(Get<ChapterObject>(node, "_chapterObject"), "_playButton"));
            World.RunToScene(3);
            return SaveManager.Instance.SaveData.CurrentProfile.CurrentSave;
        }

        /// <summary>Start, then click through the level's comics and dialog to the shop.</summary>
        public static void StartInShop(int money)
        {
            Start(s => s.PlayerSave.Money = money);
            World.Find<ComicsController>().OnPointerClick(null);
            DialogController dialog = World.Find<DialogController>();
            while (dialog.gameObject.activeSelf) dialog.OnPointerClick(null);
            Assert.True(World.Find<StartupUIController>().gameObject.activeSelf);
        }

        public static LevelSave Level(GameSave save, string id) =>
            save.Progress[id.Substring(0, 8)].ChapterProgress.Single(x => x.ID == id);

        /// <summary>The save as it is on disk.</summary>
        public static GameSave Saved()
        {
            SaveManager.Instance.Load();
            return SaveManager.Instance.SaveData.CurrentProfile.CurrentSave;
        }

        public static T Get<T>(object target, string field)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(target);
            }
            throw new ArgumentException(field);
        }
    }
}
