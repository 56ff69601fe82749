/*
 * Station settings: identity, icon, scene object, service time, minigame panel, buy and upgrade
 * prices, and three text keys for upgrade and add texts.
 */
using ContactZoo.Level;
using ContactZoo.Minigames;
using UnityEngine;

namespace ContactZoo.Configs
{
    public interface IStationConfig
    {
        string ID { get; }
        string Name { get; }
        Sprite Icon { get; }
        IStationObject StationObject { get; }
        float ServiceTime { get; }
        IMinigamePanel MinigamePanel { get; }
        int BuyPrice { get; }
        int UpgradePrice { get; }
        string UpgradeHeaderKey { get; }
        string UpgradeTextKey { get; }
        string AddTextKey { get; }
    }
}
