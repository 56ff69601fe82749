/*
 * Persists the whole SaveData as one XML string under a single PlayerPrefs key. Load returns a
 * fresh SaveData when nothing is stored or the stored text fails to deserialize. Otherwise it
 * moves profile-less data into a "DefaultPlayer" profile before choosing the current profile. Save
 * serializes the given data and overwrites that key.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using ContactZoo.Saving;

namespace ContactZoo.Saving
{
    public class PlayerPrefsSaveProvider : ISaveProvider
    {        
        private const string SAVE_DATA_NAME = "SaveData";

        // Built once each: a serializer made with extra types is not cached by the runtime.
        private static XmlSerializer _loadSerializer, _saveSerializer;

        public SaveData Load()
        {
            var rawData = PlayerPrefs.GetString(SAVE_DATA_NAME, null);
            // GetString is given a null default, so a missing key and an empty value both fall
            // through to a new SaveData. That path skips SetupCurrentProfile and so leaves no
            // current profile.
            if (!String.IsNullOrEmpty(rawData))
            {
                var types = new Type[]
                {
                    typeof(PlayerSave),
                    typeof(LevelSave)
                };

                var serializer = _loadSerializer ?? (_loadSerializer = new XmlSerializer(typeof(SaveData), types));
                SaveData save;
                try
                {
                    using (TextReader reader = new StringReader(rawData))
                    {
                        save = serializer.Deserialize(reader) as SaveData;

                        // Data with no profiles whose first entry has already happened is moved
                        // into one new profile, which receives its mode saves and flags. If the
                        // cast above gave null, this access throws and the catch substitutes a
                        // fresh SaveData.
                        if (save.ProfileSaves.Count == 0 && !save.IsFirstGameEnter)
                        {
                            var profileSave = new ProfileSave();
                            profileSave.Name = "DefaultPlayer";
                            profileSave.GameSave = save.GameSave;
                            profileSave.HardGameSave = save.HardGameSave;
                            profileSave.IsHard = save.IsHard;
                            profileSave.IsFirstHardModeActive = save.IsFirstHardModeActive;
                            profileSave.VisitedStations = save.VisitedStations;
                            profileSave.IsFirstEnter = false;
                            save.ProfileSaves.Add(profileSave);

                            // Writes the moved data back at once, so the next load finds a profile
                            // and skips this branch.
                            Save(save);
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any read error drops the stored data for this session and returns a fresh
                    // SaveData instead. The stored string is replaced the next time Save runs.
                    Debug.LogException(e);
                    save = new SaveData();
                }
                save.SetupCurrentProfile();
                return save;
            }

            return new SaveData();
        }

        /// <summary>
        /// The save serializer also lists ProfileSave. Each serializer is built on first use and
        /// reused from its static field.
        /// </summary>
        public void Save(SaveData saveFile)
        {
            var types = new Type[]
                {
                    typeof(PlayerSave),
                    typeof(LevelSave),
                    typeof(ProfileSave)
                };
            var serializer = _saveSerializer ?? (_saveSerializer = new XmlSerializer(typeof(SaveData), types));

            using (StringWriter writer = new StringWriter())
            {
                serializer.Serialize(writer, saveFile);
                PlayerPrefs.SetString(SAVE_DATA_NAME, writer.ToString());
            }
        }
    }
}
