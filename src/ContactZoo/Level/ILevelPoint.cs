/*
 * Base contract for level spots: an ID, upgrade price, availability, level object and its state, a
 * Transform, and the occupying customer and player, with init, upgrade and occupancy calls.
 */
using ContactZoo.Characters;
using ContactZoo.Controllers;
using UnityEngine;

namespace ContactZoo.Level
{
    public interface ILevelPoint
    {
        string ObjectID { get; }
        int UpgradePrice { get; }
        bool IsAvailable { get; }
        ILevelObject LevelObject { get; }
        LevelObjectState CurrentState { get; }
        Transform Transform { get; }
        ICharacter Customer { get; }
        ICharacter Player { get; }
        void Init(ILevelController controller);
        void LevelStartInit();
        void Upgrade();
        /// <summary>
        /// SetPlayer and SetCustomer return a bool callers can check; isForced defaults to false.
        /// </summary>
        bool SetPlayer(ICharacter player);
        bool SetCustomer(ICharacter customer, bool isForced = false);
        void CustomerLeaving();
        event OnPointSetEvent OnCustomerSet;
    }
}
