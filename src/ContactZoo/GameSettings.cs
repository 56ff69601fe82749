/*
 * Keeps global game state in static properties: loaded configs, the current chapter and level, the
 * scene loader and the hard-mode flag. LoadConfigs runs before the first scene loads. It loads
 * both configs from Resources and loads the save. If a profile exists, it gives every current
 * chapter a progress entry and picks the furthest unlocked chapter. Finally it pushes the saved
 * music and sound levels to the audio service. Other code then reads the properties and changes
 * them through the setters; SetMode also writes the hard-mode choice to the save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ContactZoo.Characters;
using ContactZoo.Configs;
using ContactZoo.Level;
using ContactZoo.Saving;
using ContactZoo.Sound;
using UnityEngine;

namespace ContactZoo
{
    public static class GameSettings
    {
        private const string CONFIG_PATH = "Settings/GameConfig";
        private const string CHAPTERS_PATH = "Settings/ChaptersConfig";

        public static IGameConfig GameConfig { get; private set; }
        public static IChaptersConfig ChaptersList { get; private set; }
        public static ILevelConfig CurrentLevel { get; private set; }
        public static IChapterConfig CurrentChapter { get; private set; }

        public static SceneLoadManager SceneLoadManager { get; private set; }

        public static bool IsHardMode { get; set; }
        public static bool IsLevelsCheat { get; set; }

        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        private static void LoadConfigs()
        {
            IsLevelsCheat = false;

            SceneLoadManager = new SceneLoadManager();
            // The as cast yields null if the asset at the path is missing or of another type.
            GameConfig = Resources.Load(CONFIG_PATH) as GameConfig;
            ChaptersList = Resources.Load(CHAPTERS_PATH) as ChaptersConfig;
            SaveManager.Instance.Load();
            SaveManager.Instance.SaveData.SetupCurrentProfile();

            // With no profile, normal mode is used and chapter seeding and selection are skipped.
            IsHardMode = SaveManager.Instance.SaveData.CurrentProfile != null ?
                SaveManager.Instance.SaveData.CurrentProfile.IsHard : false;

            if (SaveManager.Instance.SaveData.CurrentProfile != null)
            {
                foreach (var chapter in ChaptersList.CurrentChapters)
                {
                    // Adds any chapter missing from saved progress, so SelectLastChapter can index
                    // Progress by every chapter ID without a missing-key error.
                    if (!SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.Progress.ContainsKey(chapter.ID))
                    {
                        SaveManager.Instance.SaveChapter(chapter);
                    }
                }
                SelectLastChapter();
            }

            GlobalSingleton<WwiseAudioControlService>.Instance.SetFloatValue("MusicLevel", SaveManager.Instance.SaveData.IsMusicActive ? SaveManager.Instance.SaveData.MusicValue : 0);
            GlobalSingleton<WwiseAudioControlService>.Instance.SetFloatValue("SoundLevel", SaveManager.Instance.SaveData.IsSoundActive ? SaveManager.Instance.SaveData.SoundValue : 0);
        }

        public static void SelectLastChapter()
        {

            // Advances while the previous chapter's non-bonus levels are all done. For chapters A,
            // B and C with A finished and B not, this picks B and stops. A chapter with no
            // non-bonus levels counts as done. A current profile is required.
            CurrentChapter = ChaptersList.CurrentChapters[0];
            if (SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.Progress.Count > 0)
            {
                var hasAvailibleNextChapter = false;
                for (int i = 1; i < ChaptersList.CurrentChapters.Length; i++)
                {
                    hasAvailibleNextChapter = !SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.
                        Progress[ChaptersList.CurrentChapters[i - 1].ID].ChapterProgress.Where(x => !x.IsBonus).
                        Any(x => !x.IsDone);

                    if (hasAvailibleNextChapter)
                    {
                        CurrentChapter = ChaptersList.CurrentChapters[i];
                    }
                    // если уровень не пройден то смысла дальше проверять нет
                    else
                        break;
                }
            }
        }

        public static CustomerMood GetNextMood(CustomerMood mood)
        {
            // Steps up one grade; PERFECT and any unlisted value give PERFECT.
            switch (mood)
            {
                case CustomerMood.BAD:
                    return CustomerMood.MEDIUM;
                case CustomerMood.MEDIUM:
                    return CustomerMood.GOOD;
                case CustomerMood.GOOD:
                    return CustomerMood.PERFECT;
                default:
                    return CustomerMood.PERFECT;
            }
        }

        public static CustomerMood GetPrevMood(CustomerMood mood)
        {
            // Steps down one grade; BAD and any unlisted value give BAD.
            switch (mood)
            {
                case CustomerMood.PERFECT:
                    return CustomerMood.GOOD;
                case CustomerMood.MEDIUM:
                    return CustomerMood.BAD;
                case CustomerMood.GOOD:
                    return CustomerMood.MEDIUM;
                default:
                    return CustomerMood.BAD;
            }
        }

        public static void SetLevel(ILevelConfig config)
        {
            CurrentLevel = config;
        }

        public static void SetChapter(IChapterConfig config)
        {

            CurrentChapter = config;
        }

        public static void SetMode(bool isHard)
        {
            IsHardMode = isHard;
            // Reloads from storage before setting the flag and saving; CurrentProfile must be
            // non-null after the load.
            SaveManager.Instance.Load();
            SaveManager.Instance.SaveData.CurrentProfile.IsHard = isHard;
            SaveManager.Instance.Save();
        }

        public static LevelBonusConfig GetBonus(IEnumerable<LevelBonus> bonusesOnScene)
        {
            // Keeps each configured bonus whose type is on the scene fewer than MaxOnScene times,
            // so MaxOnScene 2 with two present excludes it. It then picks one uniformly at random,
            // or returns null if none qualify.
            var availableBonuses = new List<LevelBonusConfig>();
            foreach (var bonusConfig in GameConfig.LevelBonuses)
            {
                var count = bonusesOnScene.Where(x => x.BonusType == bonusConfig.Bonus.BonusType).Count();
                if (count < bonusConfig.MaxOnScene)
                {
                    availableBonuses.Add(bonusConfig);
                }
            }

            return availableBonuses.Count > 0 ? availableBonuses[UnityEngine.Random.Range(0, availableBonuses.Count)] : null;
        }

        
    }
}
