/*
 * Runs an odd-one-out minigame. Buttons showing repeated wrong images, plus one button with the
 * right image, are shuffled onto a circle inside a container. A coroutine spins that container
 * until the game ends. Clicking the right image finishes GOOD on the first try or MEDIUM after one
 * miss, while a second miss finishes BAD. OnGameFinish stops the rotation and its looping sound.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ContactZoo.Sound;
using UnityEngine;

namespace ContactZoo.Minigames
{
    public class UniqueImagePanel : MinigamePanel
    {
        #region Constants

        private const int WRONGS_COUNT = 2;
        /// <summary>
        /// Number of misses that ends the game as BAD.
        /// </summary>
        private const int ATTEMPTS = 2;

        #endregion

        [SerializeField] private Sprite[] _images;
        [SerializeField] private Sprite _rightAnswerSprite;
        [SerializeField] private RectTransform _buttonContainer;
        [SerializeField] private float _buttonsCircleRadius = 101f;
        [SerializeField] private UniqueImageButton _uniqueImageButtonPrefab;
        [SerializeField] private float _rotationSpeed = 1f;
        [SerializeField] private MinigameResult _uniqueReactionImage;

        private Sprite[] _currentWrongAnswers;
        private List<UniqueImageButton> _uniqueButtons;
        private int _currentAttempts;
        
        private IEnumerator _rotationCoroutine;

        protected override string GameName
        {
            get { return "UniqueImageGame"; }
        }

        public override void OnGameStart()
        {
            Clear();
            // variants is the number of distinct wrong images, and each one is shown WRONGS_COUNT
            // times. Normal mode gives 2×2 wrong buttons plus the right one, five in all; upgraded
            // mode gives three. _images must hold at least variants sprites, or the index below
            // throws.
            int variants = _isUpgraded ? 1 : WRONGS_COUNT;
            _uniqueButtons = new List<UniqueImageButton>();
            _currentWrongAnswers = _images.OrderBy(x => UnityEngine.Random.value)
                .Take(variants).ToArray();

            for (int y = 0; y < variants; y++)
            {
                for (int x = 0; x < WRONGS_COUNT; x++)
                {
                    UniqueImageButton button = Instantiate(_uniqueImageButtonPrefab);
                    // Wrong buttons carry MEDIUM, but OnButtonClick treats every state other than
                    // GOOD as a miss.
                    button.Init(this, CompleteStates.MEDIUM, _currentWrongAnswers[y], OnButtonClick);
                    _uniqueButtons.Add(button);
                }
            }
            
            UniqueImageButton rightButton = Instantiate(_uniqueImageButtonPrefab);
            rightButton.Init(this, CompleteStates.GOOD, _rightAnswerSprite, OnButtonClick);
            _uniqueButtons.Add(rightButton);

            // Shuffles the list so the right button lands at a random place on the circle.
            _uniqueButtons = _uniqueButtons.OrderBy(x => UnityEngine.Random.value).ToList();
            int count = 0;
            // Spaces the buttons evenly around the circle; five buttons sit 2π/5, or 72°, apart.
            // The offset rotates the whole ring by a whole number of degrees from 0 to 89, since
            // the integer Random.Range excludes its upper bound.
            float angleStep = (2 * Mathf.PI) / (_uniqueButtons.Count);
            float randomOffset = UnityEngine.Random.Range(0, 90) * Mathf.Deg2Rad;
            foreach (UniqueImageButton uniqueImageButton in _uniqueButtons)
            {
                // Parenting with worldPositionStays false lets anchoredPosition act as the offset
                // from the container's centre.
                uniqueImageButton.RectTransform.SetParent(_buttonContainer, false);
                float angle = count * angleStep + randomOffset;
                Vector2 anchorPosition = new Vector2(Mathf.Cos(angle) * _buttonsCircleRadius,
                    Mathf.Sin(angle) * _buttonsCircleRadius);
                uniqueImageButton.RectTransform.anchoredPosition = anchorPosition;
                count++;
            }

            // Stops a previous spin before starting a new one, so two coroutines never rotate the
            // container at once.
            if (_rotationCoroutine != null)
            {
                StopCoroutine(_rotationCoroutine);
            }
            _rotationCoroutine = RotationCoroutine();
            StartCoroutine(_rotationCoroutine);
        }

        public override void OnGameFinish(CompleteStates completeState)
        {
            base.OnGameFinish(completeState);
            GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Stop_FoodCircle");
            if (_rotationCoroutine != null)
            {
                StopCoroutine(_rotationCoroutine);
            }
        }

        /// <summary>
        /// Turns the container by _rotationSpeed degrees around z on each step. It then resets
        /// every button's world rotation, so the images orbit the centre but stay upright. A step
        /// waits at least 0.01 s, so on slower frames the spin runs once per frame. The loop never
        /// ends by itself, so StopCoroutine must end it.
        /// </summary>
        private IEnumerator RotationCoroutine()
        {
            GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_FoodCircle");
            while (true)
            {
                _buttonContainer.Rotate(Vector3.forward, _rotationSpeed);
                foreach (UniqueImageButton uniqueImageButton in _uniqueButtons)
                {
                    uniqueImageButton.transform.rotation = Quaternion.identity;
                }

                yield return new WaitForSeconds(0.01f);
            }
        }

        /// <summary>
        /// _currentAttempts counts misses. For example, a miss followed by the right image gives 1,
        /// and the game ends MEDIUM. Two misses reach ATTEMPTS and end it BAD.
        /// </summary>
        private void OnButtonClick(CompleteStates state)
        {
            if (state == CompleteStates.GOOD)
            {
                if (_currentAttempts == 0)
                {
                    OnGameFinish(CompleteStates.GOOD);
                }
                else
                {
                    OnGameFinish(CompleteStates.MEDIUM);
                }
            }
            else
            {
                _currentAttempts++;
                GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_MinigameWrong");
                if (_currentAttempts >= ATTEMPTS)
                {
                    OnGameFinish(CompleteStates.BAD);
                }
                else
                {
                    // After the first miss, the game goes on and a MEDIUM reaction is spawned as
                    // feedback.
                    MinigameResult result = Instantiate(_uniqueReactionImage);
                    result.StartAnimation(CompleteStates.MEDIUM, Vector2.zero, null);
                }
            }
        }
        
        /// <summary>
        /// Resets the miss count and destroys the old buttons. Entries already destroyed compare
        /// equal to null under Unity's rules and are skipped. The rotation is stopped separately,
        /// in OnGameStart and OnGameFinish.
        /// </summary>
        private void Clear()
        {
            _currentAttempts = 0;
            if (_uniqueButtons != null && _uniqueButtons.Count > 0)
            {
                foreach (UniqueImageButton uniqueImageButton in _uniqueButtons)
                {
                    if (uniqueImageButton != null)
                    {
                        Destroy(uniqueImageButton.gameObject);
                    }
                }
                _uniqueButtons.Clear();
            }
        }
    }
}
