/*
 * Defines the XML-serialized save records for one game mode. GameSave groups the player record,
 * string-keyed flags for stations and chairs, per-chapter progress keyed by chapter ID, and the
 * last active chapter's name. ChapterSave lists a LevelSave for each level plus whether the
 * chapter's opening and closing comics have been shown. LevelSave holds a level's completion
 * flags, score, customer counts and money figures. Constructors create every collection, so a
 * fresh save has no null collections.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using ContactZoo.Characters;

namespace ContactZoo.Saving
{
    [XmlRoot("GameSave")]
    [XmlInclude(typeof(PlayerSave))]
    public class GameSave
    {

        /// <summary>
        /// Parameterless, as XmlSerializer requires. LastActiveChapter stays null until it is set.
        /// </summary>
        public GameSave()
        {
            StationSaves = new XmlSerializableDictionary<string, bool>();
            PlayerSave = new PlayerSave();
            ChairSaves = new XmlSerializableDictionary<string, bool>();
            Progress = new XmlSerializableDictionary<string, ChapterSave>();
            LastActiveChapter = null;
        }

        public PlayerSave PlayerSave { get; set; }
        public XmlSerializableDictionary<string, bool> StationSaves { get; set; }
        public XmlSerializableDictionary<string, bool> ChairSaves { get; set; }
        public XmlSerializableDictionary<string, ChapterSave> Progress { get; set; }
        public string LastActiveChapter { get; set; }
    }

    [XmlRoot("ChapterSave")]
    [XmlInclude(typeof(LevelSave))]
    public class ChapterSave
    {
        public ChapterSave()
        {
            ChapterProgress = new List<LevelSave>();
            IsBeginComicsShown = false;
            IsEndComicsShown = false;
        }

        public List<LevelSave> ChapterProgress { get; set; }
        public bool IsBeginComicsShown { get; set; }
        public bool IsEndComicsShown { get; set; }

    }

    [XmlType("LevelSave")]
    public class LevelSave
    {
        /// <summary>
        /// Used by XmlSerializer when reading. Only the dictionary is created here; every other
        /// member keeps its type default until the XML fills it.
        /// </summary>
        public LevelSave()
        {
            CustomersServed = new XmlSerializableDictionary<CustomerMood, int>();
        }

        /// <summary>
        /// Starts a level as not done, with score 0 and both dialogs unshown. IsBonus is fixed by
        /// the caller from the level's type.
        /// </summary>
        public LevelSave(string id, bool isBonus)
        {
            ID = id;
            IsDone = false;
            IsExpertDone = false;
            Score = 0;
            CustomersServed = new XmlSerializableDictionary<CustomerMood, int>();
            IsBonus = isBonus;
            IsStartDialogShown = false;
            IsEndDialogShown = false;
        }

        public string ID { get; set; }
        public bool IsDone { get; set; }
        public bool IsExpertDone { get; set; }
        public int Score { get; set; }
        /// <summary>
        /// Number of customers served for each CustomerMood value.
        /// </summary>
        public XmlSerializableDictionary<CustomerMood, int> CustomersServed { get; set; }
        public int CustomersLeft { get; set; }
        public int CustomersWait { get; set; }
        public int MoneyForPassing { get; set; }
        public int MoneyForCombo { get; set; }
        public int BonusMoney { get; set; }
        public bool IsBonus { get; set; }
        public bool IsStartDialogShown { get; set; }
        public bool IsEndDialogShown { get; set; }
    }
}
