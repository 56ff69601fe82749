/*
 * Loads and unloads Wwise sound banks by name, keeping a list of loaded names so the same bank is
 * not loaded twice.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ContactZoo.Sound
{
    public sealed class WwiseAudioLoaderService : GlobalSingleton<WwiseAudioLoaderService>, IAudioLoaderService
    {
        #region FIELDS

        private readonly List<string> _allLoadedBanks = new List<string>();

        #endregion

        #region METHODS

        public void LoadBank(string name)
        {
            // A repeated load of the same name only logs a warning.
            if (_allLoadedBanks.Contains(name))
            {
                Debug.LogWarningFormat("Bank {0} is already loaded", name);
                return;
            }

            Debug.LogFormat("Loading sound bank: {0}", name);
            AkBankManager.LoadBank(name, false, false);
            _allLoadedBanks.Add(name);
        }

        public void UnloadBank(string name)
        {
            // Names not loaded through this service are ignored, so banks loaded elsewhere are
            // left in place.
            if(_allLoadedBanks.Contains(name))
            {
                Debug.LogFormat("Unloading sound bank: {0}", name);
                AkBankManager.UnloadBank(name);
                _allLoadedBanks.Remove(name);
            }
        }
        #endregion
    }
}
