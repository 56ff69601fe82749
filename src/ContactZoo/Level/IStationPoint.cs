/*
 * Station spot extending ILevelPoint with config, scene object, minigame flag, helper, index,
 * helper assignment, immediate customer dispatch, and events for minigame opening, service end,
 * player set and combos.
 */
using ContactZoo.Characters;
using ContactZoo.Configs;

namespace ContactZoo.Level
{
    public interface IStationPoint : ILevelPoint
    {
        IStationConfig StationConfig { get; }
        IStationObject StationObject { get; }
        bool HasMinigame { get; }
        bool IsHelperCanStay { get; }
        IHelper Helper { get; }
        int StationIndex { get; }
        void SetHelper(IHelper helper);
        void SendCustomerImmediatly(CustomerController customer);
        event OnMinigameHandler OnMinigameOpen;
        event OnServiceEndHandler OnServiceEnd;
        event OnPlayerSet OnPlayerSet;
        event OnComboHandler OnCombo;
    }
}
