/*
 * Contract for the object running a level: it exposes the player, enter, spawn and exit
 * transforms, camera, money, config, customer list and statistics, raises OnMoneyChange, and
 * accepts calls for setup, start, customer departure, money changes, UI placement, dragging, swaps
 * and mood times.
 */
using System.Collections.Generic;
using ContactZoo.Characters;
using ContactZoo.Configs;
using UnityEngine;

namespace ContactZoo.Controllers
{
    public interface ILevelController
    {
        PlayerController Player { get; }
        Transform EnterPoint { get; }
        Transform SpawnPoint { get; }
        Transform ExitPoint { get; }
        Camera GameCamera { get; }
        int PlayerMoney { get; }
        ILevelConfig Config { get; }
        List<CustomerController> Customers { get; }
        StatisticManager StatisticManager { get; }
        LevelTypes LevelType { get; }
        event MoneyChangeHandler OnMoneyChange;
        bool IsTimerEnabled { get; }
        bool IsMoodDecreasingEnabled { get; }
        void Init(ILevelConfig config);
        void StartGame();
        void OnCustomerLeave(CustomerController customer);
        float GetMoodTime(CustomerMood mood, bool isVip);
        /// <summary>
        /// AddMoney and Buy take int amounts; OnMoneyChange passes no arguments, so handlers read
        /// PlayerMoney.
        /// </summary>
        void AddMoney(int money);
        void PlaceUIObject(RectTransform rectTransform, Vector3 worldPosition);
        void EndDrag();
        void BeginDrag(CustomerController character);
        void Buy(int money);
        void MarkSwapCharacters();
        void SetPlayerAndHelpersHappy(bool isHappy);
    }
}
