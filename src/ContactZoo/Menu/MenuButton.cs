/*
 * Turns the button's Light on while the pointer is over the button and off when it leaves. Awake
 * switches the light off first, so every button starts unlit.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ContactZoo.Menu
{
    [RequireComponent(typeof(Button))]
    public class MenuButton : MonoBehaviour,
                              IPointerEnterHandler,
                              IPointerExitHandler
    {
        private Button _button;
        [SerializeField]
        private Light _buttonLight;

        private void Awake()
        {
            _button = GetComponent<Button>();
            _buttonLight.enabled = false;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (_buttonLight != null)
            {
                _buttonLight.enabled = true;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (_buttonLight != null)
            {
                _buttonLight.enabled = false;
            }
        }
    }
}
