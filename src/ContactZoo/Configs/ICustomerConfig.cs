/*
 * Customer type settings on top of ICharacterConfig: visuals, base speed, starting mood range,
 * gender, score coefficients and wish indexes.
 */
using ContactZoo.Characters;
using UnityEngine;

namespace ContactZoo.Configs
{
    public interface ICustomerConfig : ICharacterConfig
    {
        string Name { get; }
        RuntimeAnimatorController AnimatorController { get; }
        Sprite GhostSprite { get; }
        float BaseSpeed { get; }
        CustomerMood StartMoodMin { get; }
        CustomerMood StartMoodMax { get; }
        CustomerGender Gender { get; }
        float VerticalOffset { get; }
        /// <summary>
        /// Coefficients exist for MEDIUM, GOOD and PERFECT moods; none is declared for BAD.
        /// </summary>
        float MediumScoreCoefficient { get; }
        float GoodScoreCoefficient { get; }
        float PerfectScoreCoefficient { get; }
        int[] WishIndexes { get; }
        ICharacterStats Stats { get; }
    }
}
