/*
 * Tracks what a customer wants next and shows it on the customer's UI. With a
 * StandardLevelController, construction builds an ordered list of distinct station configs and
 * chooses between a visible STATION wish and a hidden UNKNOWN one. Any other controller starts the
 * customer as BONUS with no stations. SetNextWish advances through the states: UNKNOWN reveals
 * STATION, each served station drops the list head, an empty list leads to MONEY then LEAVE, and
 * BONUS goes to LEAVE. ShowCurrentWish renders whichever state is current.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using ContactZoo.Configs;
using ContactZoo.Level;
using ContactZoo.Controllers;

namespace ContactZoo.Characters
{
    public class WishManagement
    {
        private ILevelController _levelController;
        private CustomerController _owner;

        private List<IStationConfig> _wishes;

        public WishType CurrentWishType { get; private set; }
        public IStationConfig CurrentStationWish
        {
            // The head of the list is the current station wish. With no stations left this is
            // null.
            get { return _wishes != null && _wishes.Count > 0 ? _wishes[0] : null; }
        }

        public WishManagement(CustomerController owner, ILevelController controller, bool isWishesHidden)
        {
            _levelController = controller;
            _owner = owner;

            GenerateWishes();            
        }

        public void ShowCurrentWish()
        {
            switch (CurrentWishType)
            {
                case WishType.STATION:
                    ShowStationWish();
                    break;
                case WishType.CHAIR:
                    _owner.UI.SetChairAwait();
                    _owner.UI.Toggle(true);
                    break;
                case WishType.LEAVE:
                    _owner.UI.Toggle(false);
                    break;
                case WishType.MONEY:
                    _owner.UI.SetMoneyWish();
                    _owner.UI.Toggle(true);
                    break;
                case WishType.UNKNOWN:
                    _owner.UI.SetUnknownWish();
                    _owner.UI.Toggle(true);
                    break;
                // BONUS and any other type leave the UI as it is.
                default:
                    break;
            }
        }

        private void ShowStationWish()
        {
            _owner.UI.Toggle(true);
            if (_wishes != null && _wishes.Count > 0)
                _owner.UI.SetWish(_wishes[0].Icon);
            else
                _owner.UI.HideWish();
        }

        private void GenerateWishes()
        {
            if (_levelController as StandardLevelController != null)
            {
                StandardLevelController stationController = _levelController as StandardLevelController;
                _wishes = new List<IStationConfig>();
                // Active stations whose index is in the customer's WishIndexes are ordered by
                // their position in that array and reduced to one entry per config. For example,
                // with WishIndexes [3, 1] and active stations 1 (A), 3 (B) and 5 (C), the list
                // becomes [B, A].
                _wishes = stationController.Stations
                                            .Where(x => (x.CurrentState == LevelObjectState.ACTIVE || x.CurrentState == LevelObjectState.ACTIVE_UPGRADED) && _owner.Config.WishIndexes.Contains(x.StationIndex))
                                            .OrderBy(x => System.Array.IndexOf(_owner.Config.WishIndexes, x.StationIndex))
                                            .GroupBy(x => x.StationConfig)
                                            .Select(x => x.First()).Select(x => x.StationConfig).ToList();
                // As a fallback, a single config is taken from a random active station. The list
                // stays empty only if no station is active.
                if (_wishes == null || _wishes.Count == 0)
                {
                    Debug.LogWarning("No proper indexes on level or customer config is not configured!");
                    _wishes = stationController.Stations
                                            .Where(x => (x.CurrentState == LevelObjectState.ACTIVE || x.CurrentState == LevelObjectState.ACTIVE_UPGRADED))
                                            .OrderBy(x => Random.value)
                                            .GroupBy(x => x.StationConfig)
                                            .Select(x => x.First()).Select(x => x.StationConfig).Take(1).ToList();
                }
                // A roll at or below CustomerNoWishChance hides the wish (UNKNOWN, found out by the
                // player) and anything above it shows the STATION wish. For example, a chance of
                // 0.3 hides about 30% of these customers' wishes.
                bool isWishHidden = Random.value <= GameSettings.CurrentLevel.CustomerNoWishChance;
                CurrentWishType = isWishHidden ? WishType.UNKNOWN : WishType.STATION;
            }
            else
            {
                _wishes = new List<IStationConfig> {  };
                CurrentWishType = WishType.BONUS;
            }
        }

        public WishType SetNextWish()
        {
            // Revealing a hidden wish keeps the same list head, so the station shown is the one
            // that was hidden.
            if (CurrentWishType == WishType.UNKNOWN)
            {
                CurrentWishType = WishType.STATION;
                return CurrentWishType;
            }

            if(CurrentWishType == WishType.BONUS)
            {
                CurrentWishType = WishType.LEAVE;                
            }
            else if (_wishes != null && _wishes.Count > 0)
            {
                // For example, with [A, B], serving A leaves [B] and STATION. Serving B empties
                // the list and gives MONEY, and the next call gives LEAVE.
                _wishes.RemoveAt(0);                
                if (_wishes.Count == 0)
                {
                    CurrentWishType = WishType.MONEY;
                    return WishType.MONEY;
                }
                else
                    CurrentWishType = WishType.STATION;                
            }
            else
            {
                // With no stations left, MONEY moves to LEAVE and every other state moves to
                // MONEY.
                if (CurrentWishType == WishType.MONEY)
                    CurrentWishType = WishType.LEAVE;
                else
                    CurrentWishType = WishType.MONEY;
                
            }
            return CurrentWishType;
        }

        public void SetWishType(WishType wishType)
        {
            // Any type is accepted as is; the wish list is not changed.
            CurrentWishType = wishType;
        }
    }

}
