using UnityEngine;

namespace ContactZoo.Configs
{
    /// <summary>
    /// What every walking character's config gives: its name key, animations, speed and stats.
    /// </summary>
    public interface ICharacterConfig
    {
        string Name { get; }
        RuntimeAnimatorController AnimatorController { get; }
        ICharacterStats Stats { get; }
        float VerticalOffset { get; }
        float BaseSpeed { get; }
    }
}
