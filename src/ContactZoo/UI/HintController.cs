/*
 * Shows and hides a hint by playing named Animator states, which must exist in the assigned
 * controller. Clicking the hint plays the hide state; the GameObject itself is deactivated only in
 * OnHideAnimationEnds, never by Toggle.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

namespace ContactZoo.UI
{
    public class HintController : MonoBehaviour, IPointerClickHandler
    {
        private const string SHOW_ANIMATION = "HintShow";
        private const string HIDE_ANIMATION = "HintHide";

        [SerializeField]
        private TextMeshProUGUI _hintText;
        [SerializeField]
        private Animator _animator;

        public void Toggle(bool show)
        {
            _animator.Play(show ? SHOW_ANIMATION : HIDE_ANIMATION);
        }

        public void SetHintText(string text)
        {
            _hintText.text = text;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Toggle(false);
        }

        private void OnHideAnimationEnds()
        {
            gameObject.SetActive(false);
        }
    }
}
