/*
 * Reaction minigame panel. OnGameStart lays out a row of answer buttons, each given a shuffled
 * CompleteStates value and a randomly chosen answer sprite, so the picture on a button does not
 * reveal its outcome. Hovering a button makes the reaction image and animator show that button's
 * state, and clicking finishes the game with that state through the base panel. Each start first
 * destroys the previous round's buttons.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.Minigames
{
    public class ImageReactionPanel : MinigamePanel
    {
        private const int ANSWERS_COUNT = 3;
        private const int GOOD_REACTION_INDEX = 1;
        private const int MEDIUM_REACTION_INDEX = 2;
        private const int BAD_REACTION_INDEX = 3;
        private const string ANIMATOR_VAR = "EmotionState";
        [SerializeField]
        private Sprite[] _answerImages;
        [SerializeField]
        private Sprite _goodReactionImage;
        [SerializeField]
        private Sprite _middleReactionImage;
        [SerializeField]
        private Sprite _badReactionImage;
        [SerializeField]
        private RectTransform _reactionButtonContainer;
        [SerializeField]
        private ImageReactionButton _reactionButtonPrefab;
        [SerializeField]
        private Image _reactionImage;
        [SerializeField]
        private Animator _reactionAnimator;

        private ImageReactionButton[] _reactionButtons;

        private Sprite[] _currentAnswers;
        protected override string GameName => "ImageReactionGame";

        public override void OnGameStart()
        {
            Clear();

            // An upgraded panel offers two answers, MEDIUM and GOOD, with no BAD. Otherwise three
            // buttons take the first three of the shuffled CompleteStates values.
            var count = _isUpgraded ? 2 : ANSWERS_COUNT;
            var states = System.Enum.GetValues(typeof(CompleteStates)) as CompleteStates[];
            if (_isUpgraded)
            {
                states = new CompleteStates[] { CompleteStates.MEDIUM, CompleteStates.GOOD };
            }

            states = states.OrderBy(x => Random.value).ToArray();
            _reactionButtons = new ImageReactionButton[count];

            // Needs at least count sprites in _answerImages. Each button gets a different array
            // entry, because Take runs over a shuffled sequence.
            _currentAnswers = _answerImages.OrderBy(x => Random.value).Take(count).ToArray();

            // Centres the row with 120 spacing: three buttons sit at -120, 0 and 120, and two sit
            // at -60 and 60.
            var anchor = -60f * (count - 1);

            for (int i = 0; i < count; i++)
            {
                _reactionButtons[i] = Instantiate(_reactionButtonPrefab);
                _reactionButtons[i].Init(this, states[i], _currentAnswers[i], ChangeEmotion);
                _reactionButtons[i].transform.SetParent(_reactionButtonContainer, false);
                _reactionButtons[i].RectTransform.anchoredPosition = new Vector2(anchor, 0f);
                anchor += 120f;
            }
        }

        /// <summary>
        /// GOOD, MEDIUM and BAD map to animator values 1, 2 and 3. Any state other than BAD or GOOD
        /// falls to the medium case.
        /// </summary>
        private void ChangeEmotion(CompleteStates state)
        {
            switch (state)
            {
                case CompleteStates.BAD:
                    _reactionImage.sprite = _badReactionImage;
                    _reactionAnimator.SetInteger(ANIMATOR_VAR, BAD_REACTION_INDEX);
                    break;
                case CompleteStates.GOOD:
                    _reactionImage.sprite = _goodReactionImage;
                    _reactionAnimator.SetInteger(ANIMATOR_VAR, GOOD_REACTION_INDEX);
                    break;
                default:
                    _reactionImage.sprite = _middleReactionImage;
                    _reactionAnimator.SetInteger(ANIMATOR_VAR, MEDIUM_REACTION_INDEX);
                    break;
            }
        }

        private void Clear()
        {
            if (_reactionButtons != null && _reactionButtons.Length > 0)
            {
                foreach (var button in _reactionButtons)
                {
                    Destroy(button.gameObject);
                }

                // Set to null so that a second Clear before the next start does nothing.
                _reactionButtons = null;
            }
        }
    }
}
