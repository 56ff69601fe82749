/*
 * Holds one grid cell's coordinates, sorting order, scene object and blocking state. Walkability
 * combines the fixed flag from the grid scan with a temporary flag set while a character stands on
 * the cell. A bonus also needs the cell free of any scanned collider, whether trigger or not.
 */
using UnityEngine;

namespace ContactZoo.Pathfinding
{
    public class Node
    {
        private bool _isWalkable;
        private bool _isObjectBused;
        private bool _tempBused;

        public int X { get; private set; }

        public int Y { get; private set; }

        public int OrderInLayer { get; private set; }

        public bool IsWalkable
        {
            get { return _isWalkable && !_tempBused; }
        }

        public bool IsBonusCanStay
        {
            get { return IsWalkable && !_isObjectBused; }
        }

        public GameObject WorldObject { get; private set; }

        public Node(int x, int y, int orderInLayer, GameObject worldObject, bool isWalkable, bool isObjectBused)
        {
            X = x;
            Y = y;
            WorldObject = worldObject;
            _isWalkable = isWalkable;
            _isObjectBused = isObjectBused;
            _tempBused = false;
            OrderInLayer = orderInLayer;
        }

        /// <summary>
        /// The occupancy flag is a single bool rather than a count, so any OnCharacterExit clears
        /// it no matter how many OnCharacterEnter calls came before.
        /// </summary>
        public void OnCharacterEnter()
        {
            _tempBused = true;
        }

        public void OnCharacterExit()
        {
            _tempBused = false;
        }
    }
}
