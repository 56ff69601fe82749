/*
 * Picks the sprite for the current localization at Awake: it reads the language from
 * LocalizationService and scans the inspector list, giving each matching entry's sprite to the
 * required SpriteRenderer.
 */
using UnityEngine;
using ContactZoo.Translate;

namespace ContactZoo
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class LocalizatedSprite : MonoBehaviour
    {
        [SerializeField]
        private LocalizedSpriteData[] _sprites;

        private SpriteRenderer _spriteRenderer;

        private void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();

            string localization = GlobalSingleton<LocalizationService>.Instance.Localization;
            // The loop has no break, so if several entries share a localization the last one wins;
            // with no match the renderer keeps its existing sprite.
            foreach (LocalizedSpriteData localizedSpriteData in _sprites)
            {
                if (localizedSpriteData.Localization == localization)
                {
                    _spriteRenderer.sprite = localizedSpriteData.Sprite;
                }
            }
        }

        [System.Serializable]
        private struct LocalizedSpriteData
        {
            public string Localization;
            public Sprite Sprite;
        }
    }
}
