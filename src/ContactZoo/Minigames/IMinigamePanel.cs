/*
 * Minigame UI panel: initialized with an upgrade flag, told of game start and finish, and raising
 * OnGameEnds with a CompleteStates result.
 */
using UnityEngine;

namespace ContactZoo.Minigames
{
    public interface IMinigamePanel
    {
        RectTransform RectTransform { get; }

        event OnGameEndsHandler OnGameEnds;
        void Init(bool isUpgraded);
        void OnGameStart();
        void OnGameFinish(CompleteStates completeState);
    }
}
