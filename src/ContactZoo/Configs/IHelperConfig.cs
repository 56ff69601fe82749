/*
 * Helper settings: identity, HelperPawn, animator controller, stats, vertical offset, base speed,
 * cost and an upgrade sprite.
 */
using ContactZoo.Characters;
using UnityEngine;

namespace ContactZoo.Configs
{
    public interface IHelperConfig
    {
        string ID { get; }
        string Name { get; }
        HelperPawn Pawn { get; }
        RuntimeAnimatorController AnimatorController { get; }
        ICharacterStats Stats { get; }
        float VerticalOffset { get; }
        float BaseSpeed { get; }
        int Cost { get; }
        Sprite UpgradeSprite { get; }
    }
}
