/*
 * Root of the saved XML. It holds the profile list, the selected profile's name, music, sound and
 * full-screen settings, and top-level gameplay fields that the loader copies into a profile when
 * none exist. The selected profile is not serialized: SetupCurrentProfile rebuilds it from
 * CurrentProfileName after loading, and SetCurrentProfile keeps the name and reference in step.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ContactZoo.Saving
{
    [XmlRoot("SaveData")]
    [XmlInclude(typeof(GameSave))]
    [XmlInclude(typeof(ProfileSave))]
    public class SaveData
    {
        public SaveData()
        {
            #region GAMEPLAY SAVES
            IsHard = false;
            IsHardModeActive = false;
            IsFirstHardModeActive = false;
            IsFirstGameEnter = true;
            GameSave = new GameSave();
            HardGameSave = new GameSave();
            VisitedStations = new List<string>();
            #endregion

            #region SETTINGS SAVES
            // Defaults for a new save: half volume, music and sound on, full screen.
            MusicValue = 0.5f;
            SoundValue = 0.5f;
            IsMusicActive = true;
            IsSoundActive = true;
            IsFullScreen = true;
            #endregion

            ProfileSaves = new List<ProfileSave>();
        }

        public List<ProfileSave> ProfileSaves { get; set; }

        #region GAMEPLAY SAVES
        public GameSave GameSave { get; set; }
        public GameSave HardGameSave { get; set; }
        public bool IsHard { get; set; }
        public bool IsHardModeActive { get; set; }
        public bool IsFirstHardModeActive { get; set; }
        public bool IsFirstGameEnter { get; set; }

        /// <summary>
        /// Not written to XML; only CurrentProfileName is. SetupCurrentProfile restores this
        /// reference from that name.
        /// </summary>
        [XmlIgnore]
        public ProfileSave CurrentProfile { get; private set; }

        public string CurrentProfileName { get; set; }

        public List<string> VisitedStations { get; set; }
        #endregion

        #region SETTINGS SAVES
        public float MusicValue { get; set; }
        public float SoundValue { get; set; }
        public bool IsMusicActive { get; set; }
        public bool IsSoundActive { get; set; }
        public bool IsFullScreen { get; set; }
        #endregion

        /// <summary>
        /// With a name set, this picks the profile whose Name matches, or null if none does. With
        /// no name it falls back to the first profile. With no name and no profiles, CurrentProfile
        /// is left unchanged.
        /// </summary>
        public void SetupCurrentProfile()
        {
            if (!string.IsNullOrEmpty(CurrentProfileName))
            {
                CurrentProfile = ProfileSaves.Find(x => x.Name == CurrentProfileName);
            }
            else if (ProfileSaves.Count > 0)
            {
                CurrentProfile = ProfileSaves[0];
            }
        }

        /// <summary>
        /// Replaces both top-level saves and both saves of the current profile with empty ones.
        /// CurrentProfile must be set, or the third assignment throws.
        /// </summary>
        public void ResetSaveGameData()
        {
            GameSave = new GameSave();
            HardGameSave = new GameSave();
            CurrentProfile.GameSave = new GameSave();
            CurrentProfile.HardGameSave = new GameSave();
        }

        /// <summary>
        /// Storing the name as well lets SetupCurrentProfile restore the same profile on the next
        /// load.
        /// </summary>
        public void SetCurrentProfile(ProfileSave currentProfile)
        {
            CurrentProfileName = currentProfile.Name;
            CurrentProfile = currentProfile;
        }
    }
}
