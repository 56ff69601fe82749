/*
 * Stores one named player profile for XML saving. It keeps separate normal and hard-mode saves,
 * hard-mode flags, the list of visited stations and a first-entry flag.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ContactZoo.Saving
{
    [XmlType("ProfileSave")]
    [XmlInclude(typeof(GameSave))]
    public class ProfileSave
    {
        public ProfileSave()
        {
            Name = null;
            IsHard = false;
            IsHardModeActive = false;
            IsFirstHardModeActive = false;
            // Starts true for a new profile. The loader sets it false for profiles built from
            // older data.
            IsFirstEnter = true;

            GameSave = new GameSave();
            HardGameSave = new GameSave();
            VisitedStations = new List<string>();
        }

        public string Name { get; set; }
        public GameSave GameSave { get; set; }
        public GameSave HardGameSave { get; set; }
        public bool IsHard { get; set; }
        public bool IsHardModeActive { get; set; }
        public bool IsFirstHardModeActive { get; set; }
        public bool IsFirstEnter { get; set; }
        public List<string> VisitedStations { get; set; }
        /// <summary>
        /// Derived from IsHard, not stored: code reading CurrentSave works on HardGameSave when
        /// IsHard is true, otherwise on GameSave.
        /// </summary>
        [XmlIgnore]
        public GameSave CurrentSave
        {
            get
            {
                return IsHard ? HardGameSave : GameSave;
            }
        }
    }
}
