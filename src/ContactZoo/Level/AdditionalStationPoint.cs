/*
 * Sets up and upgrades the extra station that sits beside a main station. InitByParent copies the
 * parent's configs and index, spawns its own copy of the station prefab and picks a starting state
 * from the save. A saved entry yields ACTIVE or ACTIVE_UPGRADED by its flag. Forced use yields
 * ACTIVE marked as not bought, and any other case yields FOR_ADD. Upgrade then moves FOR_ADD to
 * ACTIVE and ACTIVE to ACTIVE_UPGRADED, writing each step to the save through AddToSave.
 */
using System;
using ContactZoo.Characters;
using ContactZoo.Configs;
using ContactZoo.Controllers;
using ContactZoo.Pathfinding;
using ContactZoo.Saving;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ContactZoo.Level
{
    public class AdditionalStationPoint : MainStationPoint, IAdditionalPoint
    {
        /// <summary>
        /// The suffix gives this point its own save key, built from the shared station config ID;
        /// with no config the key is null.
        /// </summary>
        public override string ObjectID => _stationConfig != null ? _stationConfig.ID + "_ADDITIONAL" : null;

        /// <summary>
        /// Set when the point starts ACTIVE only because extra stations are forced and no save
        /// entry exists; the next Upgrade clears it instead of upgrading.
        /// </summary>
        private bool _notBuyed;

        public void InitByParent(IStationPoint parent, ILevelConfig config, StandardLevelController levelController, bool isForce)
        {
            _levelController = levelController;
            _config = config;
            _stationConfig = parent.StationConfig as StationConfig;
            _stationObject = Instantiate(_stationConfig.StationObject as StationObject);
            _stationIndex = parent.StationIndex;

            if (_stationConfig != null)
            {
                // A save entry means the point was already added; its bool value tells whether it
                // was also upgraded.
                if (SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.StationSaves.ContainsKey(ObjectID))
                {
                    CurrentState = SaveManager.Instance.SaveData.CurrentProfile.CurrentSave.StationSaves[ObjectID]
                        ? LevelObjectState.ACTIVE_UPGRADED
                        : LevelObjectState.ACTIVE;
                }
                else if (_config.UseAdditionalStations == AdditionalStationsUsingTypes.FORCE || isForce)
                {
                    CurrentState = LevelObjectState.ACTIVE;
                    _notBuyed = true;
                }
                else
                {
                    CurrentState = LevelObjectState.FOR_ADD;
                }
            }
            
            LevelObject.SetParent(transform);

            // In tutorial levels, a point whose state is still the enum's zero value is switched
            // OFF before its visuals are initialised.
            if (CurrentState == default(LevelObjectState) && _levelController.LevelType == LevelTypes.TUTORIAL)
            {
                CurrentState = LevelObjectState.OFF;
            }

            LevelObject.Init(CurrentState);
            // The extra station's own UI is kept hidden.
            _stationObject.ToggleUI(false);
        }
        
        public override void Upgrade()
        {
            // Any state other than FOR_ADD and ACTIVE leaves the point unchanged and saves
            // nothing.
            switch (CurrentState)
            {
                case LevelObjectState.FOR_ADD:
                    LevelObject.Init(LevelObjectState.ACTIVE);
                    CurrentState = LevelObjectState.ACTIVE;

                    AddToSave();

                    break;
                
                case LevelObjectState.ACTIVE:
                    // A forced, unpaid point spends its first Upgrade call on clearing the flag,
                    // so reaching ACTIVE_UPGRADED takes one more call; that first call writes
                    // nothing to the save.
                    if(_notBuyed)
                    {
                        _notBuyed = false;
                        break;
                    }
                    
                    LevelObject.Init(LevelObjectState.ACTIVE_UPGRADED);
                    CurrentState = LevelObjectState.ACTIVE_UPGRADED;
                    
                    AddToSave();
                    
                    break;
            }
        }

        public override void SetHelper(IHelper helper)
        {
            Helper = helper;
        }
    }
}
