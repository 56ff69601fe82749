/*
 * Answer button for a reaction minigame. Init gives it a sprite and a CompleteStates value.
 * Clicking reports that value to the panel's OnGameFinish and plays a sound, and hovering passes
 * the same value to a callback. Init can be called again on the same button, because its click
 * listeners are replaced rather than stacked.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ContactZoo.Minigames
{
    [RequireComponent(typeof(Button))]
    public class ImageReactionButton : MonoBehaviour, IPointerEnterHandler
    {
        [SerializeField]
        private Image _image;

        private System.Action<CompleteStates> _onHover;

        public Button ReactionButton { get; private set; }
        public CompleteStates State { get; private set; }
        public RectTransform RectTransform { get; private set; }

        private void Awake()
        {
            RectTransform = GetComponent<RectTransform>();

            ReactionButton = GetComponent<Button>();
        }

        public void Init(IMinigamePanel panel, CompleteStates state, Sprite sprite, System.Action<CompleteStates> onHoverAction)
        {
            // Components are fetched here too, in case Init is reached before Awake.
            if (ReactionButton == null)
            {
                ReactionButton = GetComponent<Button>();
            }
            if (RectTransform == null)
            {
                RectTransform = GetComponent<RectTransform>();
            }

            _image.sprite = sprite;
            _image.preserveAspect = true;
            State = state;
            ReactionButton.onClick.RemoveAllListeners();
            ReactionButton.onClick.AddListener(() =>
            {
                panel.OnGameFinish(state);

                // Only GOOD plays the select sound; MEDIUM and BAD both play the wrong-answer
                // sound.
                if (state == CompleteStates.GOOD) {
                    GlobalSingleton<ContactZoo.Sound.WwiseAudioControlService>.Instance.TriggerEvent("Play_SelectClick");
                }
                else {
                    GlobalSingleton<ContactZoo.Sound.WwiseAudioControlService>.Instance.TriggerEvent("Play_MinigameWrong");
                }
            });

            _onHover = onHoverAction;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (_onHover != null)
            {
                _onHover(State);
            }
        }

        private void OnDestroy()
        {
            _onHover = null;
            ReactionButton.onClick.RemoveAllListeners();
        }
    }
}
