/*
 * Exposes the level's entry point and the box collider marking the walkable area, both set in the
 * inspector.
 */
using UnityEngine;

namespace ContactZoo.Level
{
    public class LevelView : MonoBehaviour, ILevelView
    {
        [SerializeField] private Transform _enterPoint;
        [SerializeField] private BoxCollider2D _walkableArea;

        public Transform EnterPoint => _enterPoint;
        public BoxCollider2D WalkableArea => _walkableArea;
    }
}
