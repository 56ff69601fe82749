/*
 * Clickable image for the photo minigame. A click anywhere on it is forwarded to the callback
 * given in Init, and SetState swaps between the right and wrong sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace ContactZoo.Minigames
{
    [RequireComponent(typeof(Image))]
    public class SnapshotPanelController : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private Sprite _rightStateSprite;
        [SerializeField]
        private Sprite _wrongStateSprite;

        private Image _image;
        private System.Action _clickCallback;

        private void Awake()
        {
            _image = GetComponent<Image>();
        }

        public void Init (System.Action callback)
        {
            _clickCallback = callback;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if(_clickCallback != null)
            {
                _clickCallback();
            }
        }

        public void SetState(bool isRightState)
        {
            // Uses the Image cached in Awake, so SetState must not run before Awake has run.
            _image.sprite = isRightState ? _rightStateSprite : _wrongStateSprite;
        }

        private void OnDestroy()
        {
            _clickCallback = null;
        }
    }
}
