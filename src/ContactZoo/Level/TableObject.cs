/*
 * Table level object. Init always draws the base sprite, whatever the state. It also creates a
 * child marker for the customer stand spot, starting at the serialized stand position, which
 * UpdateCurrentStandPosition can move. The player stand spot and TableUI reference are set in the
 * inspector.
 */
using ContactZoo.Characters;
using UnityEngine;
using UnityEngine.Serialization;

namespace ContactZoo.Level
{
    public class TableObject : LevelObject, ITableObject
    {
        private Transform _currentStandPosition;
        
        [SerializeField] private Transform _playerStandPosition;

        [SerializeField] private TableUI _tableUI;
        
        public override Transform PlayerStandPosition => _playerStandPosition;

        /// <summary>
        /// Null until Init runs.
        /// </summary>
        public override Transform StandPosition => _currentStandPosition;

        public TableUI UI => _tableUI;

        public override void Init(LevelObjectState state)
        {
            SpriteRenderer.sprite = _sprite;
            _currentStandPosition = new GameObject("currentStandPosition").transform;
            _currentStandPosition.parent = transform;
            _currentStandPosition.position = _standPosition.position;
        }

        public void UpdateCurrentStandPosition(Vector2 pos)
        {
            _currentStandPosition.position = pos;
        }
    }
}
