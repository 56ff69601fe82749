/*
 * Global tuning exposed as read-only properties: waiting, service and wish timing, combo and queue
 * limits, chair prices, helper configs, suspicious-customer settings, level bonuses, music,
 * upgrade prices, score coefficients for normal and hard play, customer generation intervals and
 * hints. GetMoodTime and GetLocalization are its only methods.
 */
using ContactZoo.Characters;
using ContactZoo.Sound;
using UnityEngine;

namespace ContactZoo.Configs
{
    public interface IGameConfig
    {
        bool IsCollectorsEdition { get; }
        float BaseWaitingTime { get; }
        float BaseWaitingTimeVIP { get; }
        float BaseTableServiceTime { get; }
        float WaitTimeBeforeLeave { get; }
        float BaseFigureOutWishTime { get; }
        float CharClickCooldownTime { get; }
        float MaxSpeedWithBonus { get; }
        float ServiceSecondsPerClick { get; }
        int MaxCombo { get; }
        int MoneyForCombo { get; }
        int MaxTableQueue { get; }
        int ScoresPerStation { get; }
        int ChairPrice { get; }
        int ChairUpgradePrice { get; }
        float ChairMoodCoefficient { get; }
        IHelperConfig[] HelperConfigs { get; }
        MonoBehaviour[] Singletones { get; }
        float SuspiciousSuccessChance { get; }
        int MaxSuspiciousOnScene { get; }
        float SuspiciousBoost { get; }
        float SuspiciousBaseChance { get; }
        int MaxChairsForSuspiciousBoost { get; }
        LevelBonusConfig[] LevelBonuses { get; }
        float BonusPeriod { get; }
        float CustomerTimePerStation { get; }
        float CustomerTimeForFirstStation { get; }
        MusicConfig MenuMusic { get; }
        MusicConfig CutSceneMusic { get; }
        /// <summary>
        /// Speed upgrades take an array of prices, while mood, service and money upgrades each have
        /// a single price.
        /// </summary>
        int[] UpgradeSpeedPrices { get; }
        int UpgradeMoodPrice { get; }
        int UpgradeServicePrice { get; }
        int UpgradeMoneyPrice { get; }
        /// <summary>
        /// Same signature as ILevelController.GetMoodTime: the mood and whether the customer is a
        /// VIP.
        /// </summary>
        float GetMoodTime(CustomerMood mood, bool isVip);
        float ExpertScoresCoeff { get; }
        float PassScoresCoeff { get; }
        float BonusPassScoresCoeff { get; }
        float BonusExpertScoreCoeff { get; }
        /// <summary>
        /// The four Hard coefficients mirror the four above them by name.
        /// </summary>
        float HardExpertScoresCoeff { get; }
        float HardPassScoresCoeff { get; }
        float HardBonusPassScoresCoeff { get; }
        float HardBonusExpertScoreCoeff { get; }
        float GenerationTime { get; }
        float GenerationTimeBusy { get; }
        float GenerationTimeAllBusy { get; }
        string[] Hints { get; }
        string GetLocalization();
    }
}
