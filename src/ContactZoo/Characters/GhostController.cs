/*
 * Shows or hides an object that displays only a sprite, optionally replacing the sprite when
 * shown.
 */
using UnityEngine;

namespace ContactZoo.Characters
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class GhostController : MonoBehaviour
    {
        private SpriteRenderer _spriteRenderer;

        private void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        public void Toggle(bool show, Sprite sprite = null)
        {
            if(show)
            {
                // Toggle can be called before Awake has run, for example while the object is
                // inactive, so the renderer is fetched here if needed.
                if (_spriteRenderer == null)
                    Awake();

                _spriteRenderer.enabled = true;
                // Passing no sprite clears the current one.
                _spriteRenderer.sprite = sprite;
            }
            gameObject.SetActive(show);
        }
    }
}
