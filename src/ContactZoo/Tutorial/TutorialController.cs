/*
 * Shows and hides an ordered, inspector-set array of tutorial steps, and answers through the
 * current step where the player may move.
 */
using UnityEngine;
using UnityEngine.Assertions;

using ContactZoo.Level;

namespace ContactZoo.Tutorial
{
    public class TutorialController : MonoBehaviour
    {
        #region FIELDS

        [SerializeField]
        private TutorialStep[] _steps;

        #endregion

        #region PROPERTIES

        public int CurrentStep { get; private set; }
        /// <summary>
        /// With four steps, this is true once index 3 has been shown. An empty array counts as
        /// complete.
        /// </summary>
        public bool IsTutorialComplete { get { return CurrentStep >= _steps.Length - 1; } }

        #endregion

        #region METHODS

        /// <summary>
        /// Out-of-range numbers are ignored, and the log counts steps from 1. This is the only
        /// method that changes CurrentStep.
        /// </summary>
        public void ShowStep(int stepNumber)
        {
            Debug.Log("Show tutorial step #" + (stepNumber + 1));
            if (stepNumber >= 0 && stepNumber < _steps.Length)
            {
                _steps[stepNumber].Toggle(true);
                CurrentStep = stepNumber;
            }
        }

        public void HideStep(int stepNumber)
        {
            Debug.Log("Hide tutorial step #" + (stepNumber + 1));
            if (stepNumber >= 0 && stepNumber < _steps.Length)
            {
                _steps[stepNumber].Toggle(false);
            }
        }

        /// <summary>
        /// Before any ShowStep call CurrentStep is 0, so the first step's rules apply. From the
        /// last step onward, every point is allowed.
        /// </summary>
        public bool CanPlayerGo(ILevelPoint point)
        {
            if (CurrentStep >= _steps.Length - 1)
                return true;
            return _steps[CurrentStep].CanPlayerGo(point);
        }

        #endregion
    }
}
