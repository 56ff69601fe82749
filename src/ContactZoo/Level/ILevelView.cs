/*
 * Level view with an enter point and a walkable 2D box area.
 */
using UnityEngine;

namespace ContactZoo.Level
{
    public interface ILevelView
    {
        Transform EnterPoint { get; }
        BoxCollider2D WalkableArea { get; }
    }
}
