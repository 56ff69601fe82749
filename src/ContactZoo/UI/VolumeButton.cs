/*
 * Provides an on/off toggle that swaps two images and reports the new state to a callback. Init
 * stores the inverted state and calls Toggle once, which flips it back and sets the images before
 * the callback is stored, so setup does not fire it. The click listener is removed before it is
 * added, so repeated Init calls leave only one; OnDestroy removes it.
 */
using UnityEngine;
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ContactZoo.UI
{
    [RequireComponent(typeof(Button))]
    public class VolumeButton : MonoBehaviour
    {
        [SerializeField]
        private Image _turnOnImage;

        [SerializeField]
        private Image _turnOffImage;

        private Action<bool> _onSwitchCallback;

        private bool _isTurnedOn;

        private Button _button;

        public void Init(bool isTurnedOn, Action<bool> onSwitchCallback)
        {
            _isTurnedOn = !isTurnedOn;
            Toggle();
            _onSwitchCallback = onSwitchCallback;
            _button = GetComponent<Button>();
            _button.onClick.RemoveListener(Toggle);
            _button.onClick.AddListener(Toggle);
        }

        public void Toggle()
        {
            _isTurnedOn = !_isTurnedOn;
            _turnOffImage.gameObject.SetActive(!_isTurnedOn);
            _turnOnImage.gameObject.SetActive(_isTurnedOn);
            _onSwitchCallback?.Invoke(_isTurnedOn);
        }

        private void OnDestroy()
        {
            if (_button != null)
            {
                _button.onClick.RemoveListener(Toggle);
            }
        }
    }
}
