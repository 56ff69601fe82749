/*
 * Gives the game one shared access point to the saved data; the first use of Instance creates the
 * manager, which loads SaveData from PlayerPrefs straight away. Gameplay calls read and change
 * SaveData.CurrentProfile.CurrentSave, so a current profile must be selected before they run.
 * Changes reach storage only when Save runs. SaveChapter and DeleteSave fill chapter progress with
 * a LevelSave for each level found in a chapter's node graph.
 */
using ContactZoo.Configs;
using ContactZoo.Controllers;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace ContactZoo.Saving {
    public class SaveManager {
        #region FIELDS

        private ISaveProvider _saveProvider;

        private static SaveManager _instance;
        #endregion

        #region PROPERTIES

        public SaveData SaveData { get; set; }

        /// <summary>
        /// Created lazily on first access, with no locking.
        /// </summary>
        public static SaveManager Instance
        {
            get
            {
                if ( _instance == null )
                {
                    _instance = new SaveManager();
                }
                return _instance;
            }
        }
        #endregion

        #region CONSTRUCTORS

        private SaveManager() {
            _saveProvider = new PlayerPrefsSaveProvider();
            SaveData = _saveProvider.Load();
        }
        #endregion

        #region METHODS

        /// <summary>
        /// True only when the helper's ID is present and its stored value is true. An absent ID
        /// counts as not bought.
        /// </summary>
        public bool IsHelperBuyed(IHelperConfig helper)
        {
            return SaveData.CurrentProfile.CurrentSave.PlayerSave.Helpers.ContainsKey(helper.ID)
                        && SaveData.CurrentProfile.CurrentSave.PlayerSave.Helpers[helper.ID];
        }

        /// <summary>
        /// Creates the chapter's progress entry if it is missing, adds any missing levels, then
        /// saves at once.
        /// </summary>
        public void SaveChapter(IChapterConfig chapter) {
            if ( !SaveData.CurrentProfile.CurrentSave.Progress.ContainsKey(chapter.ID) ) {
                SaveData.CurrentProfile.CurrentSave.Progress.Add(chapter.ID,new ChapterSave());
            }
            
            AddLevelToProgress(chapter.ChapterObject.FirstChapterNode,SaveData.CurrentProfile.CurrentSave.Progress[chapter.ID].ChapterProgress);

            Save();
        }

        /// <summary>
        /// Walks the chapter graph depth-first from the given node. A level whose ID is already
        /// listed is not added again, but the nodes after it are still visited. Levels are
        /// therefore stored in the order the walk first reaches them.
        /// </summary>
        private void AddLevelToProgress(Chapter.ChapterNode node, List<LevelSave> levelSaves)
        {
            if (!levelSaves.Any(x => x.ID == node.LevelConfig.ID))
            {
                levelSaves.Add(new LevelSave(node.LevelConfig.ID, node.LevelConfig.LevelType == LevelTypes.BONUS));
            }
            
            if(node.NextNodes.Length > 0)
            {
                foreach (Chapter.ChapterNode childNode in node.NextNodes)
                {
                    AddLevelToProgress(childNode, levelSaves);
                }
            }
        }

        /// <summary>
        /// Creates the player record and helper map if either is null, then marks the helper as
        /// bought. This method does not save; a later Save call is needed to persist the change.
        /// </summary>
        public void AddHelper(IHelperConfig helperConfig)
        {
            if(SaveData.CurrentProfile.CurrentSave.PlayerSave == null)
            {
                SaveData.CurrentProfile.CurrentSave.PlayerSave = new PlayerSave();
            }

            if(SaveData.CurrentProfile.CurrentSave.PlayerSave.Helpers == null)
            {
                SaveData.CurrentProfile.CurrentSave.PlayerSave.Helpers = new XmlSerializableDictionary<string, bool>();
            }

            if (SaveData.CurrentProfile.CurrentSave.PlayerSave.Helpers.ContainsKey(helperConfig.ID))
            {
                SaveData.CurrentProfile.CurrentSave.PlayerSave.Helpers[helperConfig.ID] = true;
            }
            else
            {
                SaveData.CurrentProfile.CurrentSave.PlayerSave.Helpers.Add(helperConfig.ID, true);
            }
        }

        public void Save() {
            _saveProvider.Save(SaveData);
        }

        public void Load() {
            SaveData = _saveProvider.Load();
        }

        /// <summary>
        /// Clears game progress at the top level and in the current profile, then rebuilds empty
        /// progress for each chapter in the current list. After the reset Progress is empty, so
        /// every listed chapter goes through SaveChapter, which saves after each one. The final
        /// Save writes the finished state.
        /// </summary>
        public void DeleteSave() {
            if ( SaveData == null ) {
                Load();
            }
            SaveData.ResetSaveGameData();

            foreach (IChapterConfig chapter in GameSettings.ChaptersList.CurrentChapters)
            {
                if (!SaveData.CurrentProfile.CurrentSave.Progress.ContainsKey(chapter.ID))
                    SaveChapter(chapter);
            }

            _saveProvider.Save(SaveData);
        }
        #endregion
    }
}
