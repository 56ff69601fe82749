/*
 * A tutorial step that shows or hides its GameObject, can freeze the game while shown, and decides
 * whether the player may go to a given level point.
 */
using System.Collections.Generic;
using UnityEngine;

using ContactZoo.Level;

namespace ContactZoo.Tutorial
{
    public class TutorialStep : MonoBehaviour, ITutorialStep
    {
        #region FIELDS

        [SerializeField]
        private bool _isGameStopped;

        [SerializeField]
        private bool _canGoToTable;

        [SerializeField]
        private bool _canGoAfterStepHide;

        [SerializeField]
        private List<int> _allowedStations = new List<int>();

        #endregion

        #region METHODS

        /// <summary>
        /// For a game-stopping step, Time.timeScale is 0 while shown and 1 once hidden, overwriting
        /// any scale set before.
        /// </summary>
        public void Toggle(bool show)
        {
            gameObject.SetActive(show);
            if (_isGameStopped)
            {
                Time.timeScale = show ? 0 : 1;
            }
        }

        /// <summary>
        /// Stations are allowed by their index in the list. Tables need _canGoToTable and, when
        /// _canGoAfterStepHide is set, the step to be hidden already. For example, with both flags
        /// true a table is refused while the step shows and allowed after Toggle(false). Any other
        /// point type is refused.
        /// </summary>
        public bool CanPlayerGo(ILevelPoint point)
        {
            var station = point as IStationPoint;
            if (station != null)
            {
                return _allowedStations.Contains(station.StationIndex);
            }

            var table = point as ITablePoint;
            if (table != null)
            {
                return _canGoToTable && (!_canGoAfterStepHide || !gameObject.activeSelf);
            }

            return false;
        }
        #endregion
    }
}
