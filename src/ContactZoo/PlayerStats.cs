/*
 * Turns the player's integer upgrade levels into multiplier coefficients and reports when each
 * level has reached its cap. Levels come either straight from integers or from a PlayerSave. Each
 * coefficient is recomputed on every read as level times a per-level step, so it follows the
 * current level. The Set methods clamp into 0..max tier, while both constructors store their
 * values unclamped.
 */
namespace ContactZoo
{
    using UnityEngine;
    using Saving;

    public class PlayerStats : CharacterStats
    {
        private const float WALK_COEFF_PER_LEVEL = 0.1f;
        private const float MOOD_COEFF_PER_LEVEL = 0.1f;
        private const float MONEY_COEFF_PER_LEVEL = 0.2f;
        private const float SERVICE_COEFF_PER_LEVEL = 0.1f;

        /// <summary>
        /// Level caps: money, service and mood allow one tier above zero, and walk allows three.
        /// </summary>
        private const int MAX_MONEY_TIERS = 1;
        private const int MAX_WALK_TIERS = 3;
        private const int MAX_SERVICE_TIERS = 1;
        private const int MAX_MOOD_TIERS = 1;

        public PlayerStats(int moneyLevel, int moodLevel, int walkLevel, int serviceLevel)
        {
            MoneyLevel = moneyLevel;
            MoodLevel = moodLevel;
            WalkLevel = walkLevel;
            ServiceLevel = serviceLevel;
        }

        public PlayerStats(PlayerSave save)
        {
            MoneyLevel = save.MoneyLevel;
            MoodLevel = save.MoodLevel;
            // The save's SpeedLevel is what feeds WalkLevel.
            WalkLevel = save.SpeedLevel;
            ServiceLevel = save.ServiceLevel;
        }

        public override float MoneyCoefficient
        {
            // For example, money level 1 gives 0.2 * 1 = 0.2, and level 0 gives 0.
            get { return MONEY_COEFF_PER_LEVEL * MoneyLevel; }
        }

        public override float MoodCoefficient
        {
            get { return MOOD_COEFF_PER_LEVEL * MoodLevel; }
        }

        public override float WalkCoefficient
        {
            // For example, walk level 3 gives 0.1 * 3, about 0.3.
            get { return WALK_COEFF_PER_LEVEL * WalkLevel; }
        }

        public override float ServiceCoefficient
        {
            get { return SERVICE_COEFF_PER_LEVEL * ServiceLevel; }
        }

        public bool IsMoneyLevelMax
        {
            // Uses >= so that an over-cap level passed through a constructor also counts as maxed.
            get { return MoneyLevel >= MAX_MONEY_TIERS; }
        }

        public bool IsWalkLevelMax
        {
            get { return WalkLevel >= MAX_WALK_TIERS; }
        }

        public bool IsMoodLevelMax
        {
            get { return MoodLevel >= MAX_MOOD_TIERS; }
        }

        public bool IsServiceLevelMax
        {
            get { return ServiceLevel >= MAX_SERVICE_TIERS; }
        }

        public void SetMoneyLevel(int mLevel)
        {
            // For example, 5 becomes 1 and -2 becomes 0.
            MoneyLevel = Mathf.Clamp(mLevel, 0, MAX_MONEY_TIERS);
        }

        public void SetMoodLevel(int mLevel)
        {
            MoodLevel = Mathf.Clamp(mLevel, 0, MAX_MOOD_TIERS);
        }

        public void SetServiceLevel(int sLevel)
        {
            ServiceLevel = Mathf.Clamp(sLevel, 0, MAX_SERVICE_TIERS);
        }
        public void SetWalkLevel(int wLevel)
        {
            WalkLevel = Mathf.Clamp(wLevel, 0, MAX_WALK_TIERS);
        }
    }
}
