/*
 * Per-level settings: level type, customer, VIP and suspicious counts, comics and dialogs at start
 * and end, theme, stations and customers on offer, view, pass thresholds and rewards,
 * additional-station mode, event chances, a level time, bestseller flags and free helpers.
 */
using ContactZoo.Controllers;
using ContactZoo.Dialogs;
using ContactZoo.Level;

namespace ContactZoo.Configs
{
    public interface ILevelConfig
    {
        string ID { get; }
        string Name { get; }
        LevelTypes LevelType { get; }
        int CustomersCount { get; }
        int VipsAmount { get; }
        int SuspiciousAmount { get; }
        IComicsData Comics { get; }
        IComicsData EndComics { get; }
        IDialogConfig Dialog { get; }
        IDialogConfig EndDialog { get; }
        IThemeConfig ThemeConfig { get; }
        IStationConfig[] AvailableStations { get; }
        ICustomerConfig[] AvailableCustomers { get; }
        ILevelView LevelView { get; }
        /// <summary>
        /// Normal and expert thresholds, each paired with its own reward below.
        /// </summary>
        int ScoreToPassLevel { get; }
        int ScoreToPassExpertLevel { get; }
        int NormalPassReward { get; }
        int ExpertPassReward { get; }
        /// <summary>
        /// Takes ENABLE, DISABLE or FORCE from AdditionalStationsUsingTypes.
        /// </summary>
        AdditionalStationsUsingTypes UseAdditionalStations { get; }
        /// <summary>
        /// Chances for random level events as floats; the interface puts no bound on their range.
        /// </summary>
        float ClientMoodUpChance { get; }
        float ClientMoodDownChance { get; }
        float ClientTipsUpChance { get; }
        float ClientTipsDownChance { get; }
        float StationMalfunctionChance { get; }
        float AnimalsLocatedRandomlyChance { get; }
        float PlayerBuffChance { get; }
        float PlayerDebuffChance { get; }
        float ClientMoodChangeSpeedIncreasedChance { get; }
        float ClientMoodChangeSpeedDecreasedChance { get; }
        float AssistantGoneChance { get; }
        float CustomerNoWishChance { get; }
        float LevelTime { get; }
        bool IsAdditionalChairBestseller { get; }
        bool IsUpgradeChairBestseller { get; }
        bool IsHelperBestseller { get; }
        IHelperConfig[] FreeHelpers { get; }
        /// <summary>
        /// Unlike the three bool flags above, station bestseller status depends on both the station
        /// config and its LevelObjectState.
        /// </summary>
        bool IsBestseller(IStationConfig config, LevelObjectState state);
    }
}
