/*
 * Wraps a Button showing one image together with the result state it stands for. Init binds a
 * single click listener that reports that state to the caller's action. Init fetches Button and
 * RectTransform itself when Awake has not filled them yet.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.Minigames
{
    [RequireComponent(typeof(Button))]
    public class UniqueImageButton : MonoBehaviour
    {
        [SerializeField] private Image _image;
        private Button _button;
        private CompleteStates _state;

        public Button Button { get; private set; }

        public RectTransform RectTransform { get; private set; }

        private void Awake()
        {
            RectTransform = GetComponent<RectTransform>();
            Button = GetComponent<Button>();
        }

        public void Init(IMinigamePanel parentPanel, CompleteStates state, Sprite sprite, Action<CompleteStates> clickAction)
        {
            if (Button == null)
            {
                Button = GetComponent<Button>();
            }

            if (RectTransform == null)
            {
                RectTransform = GetComponent<RectTransform>();
            }
            
            _image.sprite = sprite;
            _state = state;
            // Removing the old listeners first means a repeated Init leaves exactly one listener.
            // The lambda reads _state at click time, so it reports the latest value set by Init.
            Button.onClick.RemoveAllListeners();
            Button.onClick.AddListener(() =>
            {
                clickAction.Invoke(_state);
            });
        }

        private void OnDestroy()
        {
            Button.onClick.RemoveAllListeners();
        }
    }
}
