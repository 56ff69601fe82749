/*
 * Scene object with a sprite renderer and two stand positions, one for the player, initialised by
 * LevelObjectState, reparentable and disableable.
 */
using UnityEngine;

namespace ContactZoo.Level
{
    public interface ILevelObject
    {
        SpriteRenderer SpriteRenderer { get; }
        Transform StandPosition { get; }
        Transform PlayerStandPosition { get; }
        void Init(LevelObjectState state);
        void SetParent(Transform parent);
        void Disable();
        void SetLayerOrder();
    }
}
