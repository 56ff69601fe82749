/*
 * Photo minigame in which an animated object cycles through idle states 1 to 4, and only state 3
 * is the right moment to snap. After each animation ends, SetNextState picks the next state and
 * updates the snapshot panel's sprite. Clicking the panel calls OnSnapClick, which grades the
 * round. One miss is forgiven, and the click after it always ends the game.
 */
namespace ContactZoo.Minigames
{
    using Level;
    using Sound;
    using UnityEngine;

    public class SnapRightPicturePanel : MinigamePanel
    {
        private const int RIGHT_STATE = 3;
        private const int MAX_ANIMATION_STATES = 4;

        [SerializeField]
        private SnapObjectController _snapObject;
        [SerializeField]
        private SnapshotPanelController _snapshotPanel;

        private int _currentIdleState;
        private int _wrongAnimationsPlayedInRow;
        private int _wrongs;

        protected override string GameName => "SnapPictureGame";

        public override void OnGameStart()
        {
            _wrongAnimationsPlayedInRow = 0;
            _wrongs = 0;
            _currentIdleState = GetRandomState();
            _snapObject.Init(_currentIdleState, SetNextState);

            _snapshotPanel.Init(OnSnapClick);
            _snapshotPanel.SetState(_currentIdleState == RIGHT_STATE);
        }

        private void OnSnapClick()
        {
            // Ends the game when the state is right or a miss has already happened. A right click
            // on the first try gives GOOD, a miss followed by a right click gives MEDIUM, and two
            // misses give BAD.
            if (_currentIdleState == RIGHT_STATE || _wrongs > 0)
            {
                if (_currentIdleState != RIGHT_STATE)
                {
                    ++_wrongs;
                    GlobalSingleton<ContactZoo.Sound.WwiseAudioControlService>.Instance.TriggerEvent("Play_PhotoFail");
                }
                else {
                    GlobalSingleton<ContactZoo.Sound.WwiseAudioControlService>.Instance.TriggerEvent("Play_Photo");
                }
                switch (_wrongs)
                {
                    case 0:
                        OnGameFinish(CompleteStates.GOOD);
                        break;
                    case 1:
                        OnGameFinish(CompleteStates.MEDIUM);
                        break;
                    default:
                        OnGameFinish(CompleteStates.BAD);
                        break;
                }
            }
            else
            {
                // First miss only: the game goes on, and a failure reaction is shown.
                GlobalSingleton<ContactZoo.Sound.WwiseAudioControlService>.Instance.TriggerEvent("Play_PhotoFail");
                
                SpecialEffectController.Instance.ShowMinigameReaction(false, Vector2.zero);
                ++_wrongs;
            }
            Debug.Log(_wrongs);
        }

        private void SetNextState(int previousState)
        {
            if (previousState != RIGHT_STATE)
            {
                ++_wrongAnimationsPlayedInRow;
            }
            else {
                _wrongAnimationsPlayedInRow = 0;
            }

            // After three non-right animations in a row, for example previous states 1, 2 and 4,
            // the counter reaches 3 and state 3 is forced.
            if (_wrongAnimationsPlayedInRow > 2)
            {
                _wrongAnimationsPlayedInRow = 0;
                _currentIdleState = RIGHT_STATE;
            }
            else {
                _currentIdleState = GetRandomState();
                // A repeated state is bumped by one and wrapped, so 4 becomes 1 and the same idle
                // never plays twice running. A bumped 2 becomes the right state 3.
                if (_currentIdleState == previousState)
                {
                    ++_currentIdleState;
                    if (_currentIdleState > MAX_ANIMATION_STATES)
                    {
                        _currentIdleState = 1;
                    }
                }
            }

            if (_currentIdleState == RIGHT_STATE)
            {
                GlobalSingleton<ContactZoo.Sound.WwiseAudioControlService>.Instance.TriggerEvent("Play_Fox");
            }

            _snapObject.SetAnimationState(_currentIdleState);
            _snapshotPanel.SetState(_currentIdleState == RIGHT_STATE);
        }

        private int GetRandomState()
        {
            // Random.Range with ints excludes the maximum, so normal play gives 1 to 4 and
            // upgraded play gives 2 to 4. The wrap in SetNextState can still produce 1.
            return _isUpgraded ? Random.Range(1, MAX_ANIMATION_STATES) + 1 : Random.Range(0, MAX_ANIMATION_STATES) + 1;
        }
    }
}
