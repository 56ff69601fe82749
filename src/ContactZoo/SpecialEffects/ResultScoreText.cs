/*
 * Shows a floating score number that fades out while drifting by an offset, then destroys its own
 * GameObject. StartAnimation sets the signed text and start position, then runs a fade coroutine
 * and a move coroutine for the same duration. The move coroutine finishes by calling the optional
 * callback and destroying the object.
 */
using System;
using UnityEngine;
using TMPro;

namespace ContactZoo.SpecialEffects
{
    [RequireComponent(typeof(TextMeshPro))]
    public class ResultScoreText : MonoBehaviour
    {
        #region FIELDS

        private TextMeshPro _textComponent;
        
        private Color _textColor;

        [SerializeField]
        private float _timeToFade = 1.0f;
        [SerializeField]
        private Vector2 _offset = new Vector2(0, 1f);

        #endregion

        #region METHODS

        private void Awake()
        {
            _textComponent = GetComponent<TextMeshPro>();
            // Cached so each frame changes only the alpha and keeps the text's own colour.
            _textColor = _textComponent.color;
        }

        public void StartAnimation(int value, Vector2 position, Action callback = null)
        {
            // Always shows a sign: 25 gives "+25", -25 gives "-25", and 0 gives "+0".
            _textComponent.text = (value >= 0 ? "+" : "-") + Mathf.Abs(value).ToString();
            transform.position = position;
            StartCoroutine(FadeCoroutine(1.0f, 0.0f, _timeToFade));
            StartCoroutine(TranslateCoroutine(_offset, _timeToFade, callback));
        }

        private System.Collections.IEnumerator FadeCoroutine(float startAlpha, float endAlpha, float time)
        {
            var currentTime = 0.0f;
            
            while (currentTime < time)
            {
                currentTime += Time.deltaTime;
                // Mathf.SmoothStep clamps its last argument to 0..1, so the overshoot on the final
                // frame still gives exactly endAlpha.
                _textColor.a = Mathf.SmoothStep(startAlpha, endAlpha, currentTime / time);
                _textComponent.color = _textColor;
                yield return null;
            }

            _textColor.a = endAlpha;
            _textComponent.color = _textColor;
        }

        private System.Collections.IEnumerator TranslateCoroutine(Vector2 to, float time, Action callback = null)
        {
            var currentTime = 0.0f;

            // Read as a Vector2, so the popup moves in x and y, and writing the position back sets
            // z to 0.
            Vector2 startPosition = transform.position;
            Vector2 endPosition = startPosition + to;

            while (currentTime < time)
            {
                // Time.deltaTime follows Time.timeScale, so the popup freezes while the time scale
                // is 0.
                currentTime += Time.deltaTime;
                float currentPositionX = Mathf.SmoothStep(startPosition.x, endPosition.x, currentTime / time);
                float currentPositionY = Mathf.SmoothStep(startPosition.y, endPosition.y, currentTime / time);
                transform.position = new Vector2(currentPositionX, currentPositionY);
                yield return null;
            }

            // If _timeToFade is 0 or less, neither loop runs, and the callback and Destroy happen
            // on the first step.
            if (callback != null)
            {
                callback();
            }

            Destroy(gameObject);
        }
        #endregion
    }
}
