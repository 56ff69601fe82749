/*
 * Level object whose current stand position can be moved to a 2D point.
 */
using UnityEngine;

namespace ContactZoo.Level
{
    public interface ILevelObjectWithQuery : ILevelObject
    {
        void UpdateCurrentStandPosition(Vector2 pos);
    }
}
