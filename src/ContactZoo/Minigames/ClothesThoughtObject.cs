/*
 * UI element whose RectTransform and Image are cached in Awake and exposed to callers. SetParent
 * moves it under a given RectTransform and puts it on that parent's anchor point.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.Minigames
{
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(Image))]
    public class ClothesThoughtObject : MonoBehaviour
    {
        public RectTransform RectTransform { get; private set; }
        public Image Image { get; private set; }

        private void Awake()
        {
            RectTransform = GetComponent<RectTransform>();
            Image = GetComponent<Image>();
        }

        public void SetParent(RectTransform parent)
        {
            // SetParent can be reached before Awake has cached the components, so Awake is invoked
            // by hand to fill them.
            if (RectTransform == null)
            {
                Awake();
            }

            RectTransform.SetParent(parent, false);
            RectTransform.anchoredPosition = Vector2.zero;
        }
    }
}
