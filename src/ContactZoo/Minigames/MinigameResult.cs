/*
 * One-shot result icon. In Awake it moves itself under the minigame panel controller's
 * RectTransform and becomes transparent. StartAnimation places it, picks the good, neutral or bad
 * sprite for the state, and runs a fade and a scale side by side. When the fade ends, the optional
 * callback runs and the object destroys itself, so each instance shows a single result.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.Minigames
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(Image))]
    public class MinigameResult : MonoBehaviour
    {
        /// <summary>
        /// Matches the fade's 0.1 s in plus 0.4 s out, so the scaling and the fading span the same
        /// half second.
        /// </summary>
        private const float TIME_FOR_RESULT_IMAGE = 0.5f;

        [SerializeField]
        private float _startSize;
        [SerializeField]
        private float _endSize;
        [SerializeField]
        private Sprite _goodReactionImage;
        [SerializeField]
        private Sprite _neutralReactionImage;
        [SerializeField]
        private Sprite _badReactionImage;

        private Image _image;
        private RectTransform _rectTransform;

        private void Awake()
        {
            transform.SetParent(ContactZoo.UI.MinigamePanelController.Instance.RectTransform, false);

            _image = GetComponent<Image>();

            _image.preserveAspect = true;

            _image.color = new Color(1f, 1f, 1f, 0f);

            _rectTransform = GetComponent<RectTransform>();
        }

        public void StartAnimation(CompleteStates state, Vector2 position, Action endAction = null)
        {
            // Fetches the components if StartAnimation is reached before Awake.
            if (_image == null)
            {
                _image = GetComponent<Image>();

                _rectTransform = GetComponent<RectTransform>();
            }

            // Sets the world position, so callers must pass world coordinates, not anchored ones.
            _rectTransform.position = position;

            switch (state)
            {
                case CompleteStates.BAD:
                    _image.sprite = _badReactionImage;
                    break;
                case CompleteStates.MEDIUM:
                    _image.sprite = _neutralReactionImage;
                    break;
                case CompleteStates.GOOD:
                    _image.sprite = _goodReactionImage;
                    break;
            }

            StartCoroutine(FadeInOutCoroutine(endAction));
            StartCoroutine(ScaleCoroutine(_startSize, _endSize, TIME_FOR_RESULT_IMAGE));
        }

        private IEnumerator FadeInOutCoroutine(Action endAction)
        {
            yield return StartCoroutine(FadeCoroutine(0f, 1f, 0.1f));

            yield return StartCoroutine(FadeCoroutine(1f, 0f, 0.4f));

            // The callback runs before Destroy, while the object still exists.
            if (endAction != null)
            {
                endAction();
            }

            Destroy(gameObject);
        }

        private IEnumerator ScaleCoroutine(float from, float to, float time)
        {
            var currentTime = 0f;

            var currentScale = from;

            while (currentTime < time)
            {
                currentTime += Time.deltaTime;

                // SmoothStep clamps its fraction, so the last frame, where currentTime has passed
                // time, lands exactly on the end scale. Growth is slow at both ends and fastest at
                // the midpoint.
                currentScale = Mathf.SmoothStep(from, to, currentTime / time);

                gameObject.transform.localScale = new Vector3(currentScale, currentScale, currentScale);

                yield return null;
            }
        }

        private IEnumerator FadeCoroutine(float startAlpha, float endAlpha, float time)
        {
            var currentTime = 0f;

            while (currentTime < time)
            {
                currentTime += Time.deltaTime;

                _image.color = new Color(1f, 1f, 1f, Mathf.SmoothStep(startAlpha, endAlpha, currentTime / time));

                yield return null;
            }

            // Pins the alpha to the exact end value once the loop exits.
            _image.color = new Color(1f, 1f, 1f, endAlpha);
        }
    }
}
