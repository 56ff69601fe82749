/*
 * Places a bonus object that mirrors a station. Once a station is set, Init copies that station's
 * customer and player stand offsets and spawns a copy of the station as a child. It also builds a
 * movable stand marker that starts at the copied customer stand spot. SetStation must be called
 * before Init.
 */
using ContactZoo.Characters;
using UnityEngine;

namespace ContactZoo.Level
{
    public class BonusObject : LevelObject, IBonusObject
    {
        private Transform _currentStandPosition;
        private StationObject _currentStationObject;
        
        [SerializeField] private Transform _playerStandPosition;

        public IStationObject StationObject { get; private set; }
        
        public override Transform PlayerStandPosition => _playerStandPosition;

        /// <summary>
        /// Null until Init creates the marker.
        /// </summary>
        public override Transform StandPosition => _currentStandPosition;

        public void SetStation(IStationObject stationObject)
        {
            StationObject = stationObject;
        }

        public override void Init(LevelObjectState state)
        {
            if (StationObject == null)
            {
                // Init cannot go on without a station to copy offsets from and to clone.
                throw new System.Exception("Station object is null!");
            }
            
            _standPosition.localPosition = StationObject.StandPosition.localPosition;
            _playerStandPosition.localPosition = StationObject.PlayerStandPosition.localPosition;

            _currentStationObject = Instantiate(StationObject as StationObject, transform);
            // A new child marker lets UpdateCurrentStandPosition move where customers stand
            // without moving the serialized stand transform; each Init call adds another marker.
            _currentStandPosition = new GameObject("currentStandPosition").transform;
            _currentStandPosition.parent = transform;
            _currentStandPosition.position = _standPosition.position;
            
            _currentStationObject.Init(state);
        }

        public void UpdateCurrentStandPosition(Vector2 pos)
        {
            _currentStandPosition.position = pos;
        }
    }
}
