/*
 * Base for animated popup panels. Toggle(true) hides the inner panel and the backing image,
 * activates the object, plays the open sound and sets the animator's IsOpen bool. Toggle(false)
 * only clears that bool; the object is deactivated in FadeInEnd. IsOpened follows the last Toggle,
 * and a click on the panel itself, outside its inner panel, closes it.
 */
using ContactZoo.Sound;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace ContactZoo.UI
{
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(Image))]
    public class ZooPanel : MonoBehaviour, IPointerClickHandler
    {
        public bool IsOpened { get; private set; }

        private Animator _animator;
        private const string IS_OPEN_VAR = "IsOpen";
        private Image _image;

        [SerializeField]
        protected RectTransform _innerPanel;

        protected virtual void Awake()
        {
            _animator = GetComponent<Animator>();
            _image = GetComponent<Image>();
            // Reflects whether the object started active, before any Toggle.
            IsOpened = gameObject.activeSelf;
        }

        public virtual void Toggle(bool show)
        {
            // Covers a Toggle on a panel that is still inactive, since Unity runs Awake only once
            // the object is first activated.
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
                _image = GetComponent<Image>();
                IsOpened = gameObject.activeSelf;
            }

            if (show)
            {
                // Scale zero and alpha zero are the starting values the opening animation grows
                // and fades from.
                _innerPanel.localScale = Vector3.zero;
                Color color = _image.color;
                color.a = 0;
                _image.color = color;
                gameObject.SetActive(true);
                GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_WindowOpen");
            }

            _animator.SetBool(IS_OPEN_VAR, show);
            IsOpened = show;
        }

        protected void FadeInEnd()
        {
            gameObject.SetActive(false);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The click counts only when the hit object is the panel itself; clicks on the inner
            // panel or its children do not close it.
            if (eventData.pointerEnter == gameObject) //Нажали за пределами inner панели
            {
                Toggle(false);
            }
        }
    }
}
