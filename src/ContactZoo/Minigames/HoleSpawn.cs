/*
 * Shows an image over one HoleObject at a time. Init must run first to parent the image, store the
 * total fade time and hide it. PlaceToHole activates the hole, moves the image above it and starts
 * a fade in followed by a fade out, and the hole is deactivated when the fade out ends. Calling
 * PlaceToHole again mid-animation stops the running fades and deactivates the previous hole first,
 * so this spawner leaves at most one hole active.
 */
using System.Collections;
using ContactZoo.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.Minigames
{
    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(RectTransform))]
    public class HoleSpawn : MonoBehaviour
    {
        [SerializeField]
        private float offsetX = 10f;
        [SerializeField]
        private float offsetY = 25f;

        private Image _image;
        private RectTransform _rectTransform;

        private float _time;
        private HoleObject _currentHole;

        private IEnumerator _fadeinoutCoroutine;
        private IEnumerator _fadeInCoroutine;
        private IEnumerator _fadeOutCoroutine;

        public HoleObject CurrentHole => _currentHole;

        private void Awake()
        {
            _image = GetComponent<Image>();
            _rectTransform = GetComponent<RectTransform>();
        }

        public void Init(RectTransform parent, float time)
        {
            _rectTransform.SetParent(parent, false);

            _time = time;

            _currentHole = null;

            // Alpha 0 keeps the image hidden until a hole is given.
            _image.color = new Color(1f, 1f, 1f, 0f);
        }

        public void PlaceToHole(HoleObject hole)
        {
            if (_fadeinoutCoroutine != null)
            {
                StopCoroutine(_fadeinoutCoroutine);

                if (_currentHole != null)
                {
                    _currentHole.SetActive(false);
                }
            }

            _currentHole = hole;

            // With the default offsets, a hole at (100, 40) puts the image at (110, 65).
            _rectTransform.anchoredPosition = hole.RectTransform.anchoredPosition + new Vector2(offsetX, offsetY);

            hole.SetActive(true);

            _fadeinoutCoroutine = FadeInOutCoroutine(_time);

            StartCoroutine(_fadeinoutCoroutine);
        }

        private IEnumerator FadeInOutCoroutine(float time)
        {
            // Stopping the outer coroutine in PlaceToHole does not stop the fades it started, so
            // the old fades are stopped here before the fields are overwritten.
            if (_fadeInCoroutine != null)
            {
                StopCoroutine(_fadeInCoroutine);
            }

            if (_fadeOutCoroutine != null)
            {
                StopCoroutine(_fadeOutCoroutine);
            }

            // The total time is split evenly: a time of 2 gives a 1 s fade in and a 1 s fade out.
            _fadeInCoroutine = FadeCoroutine(0f, 1f, (time / 2f), false);
            _fadeOutCoroutine = FadeCoroutine(1f, 0f, (time / 2f), true);

            yield return StartCoroutine(_fadeInCoroutine);
            yield return StartCoroutine(_fadeOutCoroutine);
        }

        private IEnumerator FadeCoroutine(float startAlpha, float endAlpha, float time, bool setInactive)
        {
            var currentTime = 0f;

            var isSoundPlayed = false;

            while (currentTime < time)
            {
                currentTime += Time.deltaTime;

                _image.color = new Color(1f, 1f, 1f, Mathf.SmoothStep(startAlpha, endAlpha, currentTime / time));

                // Only the fade in has an endAlpha above zero, so the sound plays once per
                // placement. It plays on the first frame alpha reaches 0.5, which SmoothStep
                // reaches at the midpoint of the fade.
                if (endAlpha > 0f)
                {
                    if (_image.color.a >= 0.5f && !isSoundPlayed)
                    {
                        GlobalSingleton<WwiseAudioControlService>.Instance
                        .TriggerEvent("Play_Fenek");

                        isSoundPlayed = true;
                    }
                }

                yield return null;
            }

            // Only the fade out passes true, so the hole is hidden once the image has faded away.
            if (setInactive)
            {
                _currentHole.SetActive(false);
            }

            // Pins the exact end alpha, including when time is zero and the loop never runs.
            _image.color = new Color(1f, 1f, 1f, endAlpha);
        }
    }
}
