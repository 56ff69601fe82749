/*
 * Station scene object with normal and upgraded sprites, station UI, an additional position, an
 * animal renderer and a UI toggle.
 */
using UnityEngine;

namespace ContactZoo.Level
{
    public interface IStationObject : ILevelObject
    {
        Sprite Sprite { get; }
        Sprite UpgradedSprite { get; }
        StationUI StationUI { get; }
        IAdditionalPoint AdditionalStationPosition { get; }
        SpriteRenderer AnimalSpriteRenderer { get; }
        void ToggleUI(bool show);
    }
}
