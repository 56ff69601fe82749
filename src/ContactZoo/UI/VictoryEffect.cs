/*
 * A celebration overlay. Enabling resets its timer and starts the win and fireworks sounds,
 * FixedUpdate stops the fireworks shortly before the duration ends and then hides the object, and
 * a click hides it at once. Disabling raises OnClickAction.
 */
using ContactZoo.Sound;
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ContactZoo.UI
{
    public class VictoryEffect : MonoBehaviour, IPointerClickHandler
    {
        private const float FADE_DURATION = 0.5f;

        [SerializeField]
        private float _duration = 3;

        private float _currentDuration;
        private bool _isSoundPlaying;

        public event System.Action OnClickAction;

        public void OnPointerClick(PointerEventData eventData)
        {
            gameObject.SetActive(false);
        }

        private void OnEnable()
        {
            _currentDuration = 0;
            _isSoundPlaying = true;
            WwiseAudioControlService.Instance.TriggerEvent("Play_WinLevel");
            WwiseAudioControlService.Instance.TriggerEvent("Play_Fireworks");
        }

        private void FixedUpdate()
        {
            // With the default 3 second duration, the fireworks stop once 2.5 seconds have passed
            // and the effect hides at 3.
            if (_currentDuration + FADE_DURATION >= _duration && _isSoundPlaying)
            {
                _isSoundPlaying = false;
                WwiseAudioControlService.Instance.TriggerEvent("Stop_Fireworks");
            }

            if (_currentDuration >= _duration)
            {
                OnPointerClick(null);
            }

            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep.
            _currentDuration += Time.deltaTime;
        }

        private void OnDisable()
        {
            // Closed before the fade point, by a click or otherwise, the fireworks still stop.
            if (_isSoundPlaying)
            {
                _isSoundPlaying = false;
                WwiseAudioControlService.Instance.TriggerEvent("Stop_Fireworks");
            }
            // Raised on every disable, whether by a click, the timeout or anything else.
            if (OnClickAction != null)
            {
                OnClickAction();
            }
        }
    }
}
