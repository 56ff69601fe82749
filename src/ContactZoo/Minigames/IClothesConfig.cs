/*
 * Describes a wearable item: its worn sprite, icon sprite and WearType slot.
 */
using UnityEngine;

namespace ContactZoo.Minigames
{
    public interface IClothesConfig
    {
        Sprite Wear { get; }
        Sprite WearIcon { get; }
        WearType Type { get; }
    }
}
