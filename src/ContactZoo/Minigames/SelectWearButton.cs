/*
 * Button for choosing a piece of wear. Init sets its icon and records whether the choice is right
 * and which slot it fills. A click reports that, together with the wear sprite, to the caller,
 * then disables the button and tints it with the right or wrong colour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.Minigames
{
    [RequireComponent(typeof(Button))]
    public class SelectWearButton : MonoBehaviour
    {
        [SerializeField]
        private Image _buttonImage;

        [SerializeField]
        private Color _wrongColor = Color.red;
        [SerializeField]
        private Color _rightColor = Color.green;

        public RectTransform RectTransform { get; private set; }
        public bool IsRight { get; private set; }
        public Button Button { get; private set; }
        public WearType Slot { get; private set; }

        public void Init(Sprite sprite, Sprite wearSprite, WearType slot, bool isRight, System.Action<bool, WearType, Sprite> clickAction)
        {
            Button = GetComponent<Button>();
            RectTransform = GetComponent<RectTransform>();

            IsRight = isRight;
            Slot = slot;

            _buttonImage.sprite = sprite;
            _buttonImage.preserveAspect = true;

            Button.onClick.AddListener(() =>
            {
                clickAction(isRight, slot, wearSprite);
                Button.interactable = false;
                SetColors();
                GlobalSingleton<ContactZoo.Sound.WwiseAudioControlService>.Instance.TriggerEvent("Play_Clothes");
            });
        }

        public void SetColors()
        {
            // ColorBlock is a struct, so it is copied, changed and assigned back. The disabled
            // colour is what the button shows once interactable is false.
            var colors = Button.colors;
            colors.disabledColor = IsRight ? _rightColor : _wrongColor;
            Button.colors = colors;

            // The icon is tinted as well, so the result shows on the image itself.
            _buttonImage.color = IsRight ? _rightColor : _wrongColor;
        }

        private void OnDestroy()
        {
            Button.onClick.RemoveAllListeners();
        }
    }
}
