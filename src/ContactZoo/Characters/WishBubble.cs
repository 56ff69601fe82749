/*
 * Shows a wish sprite in a bubble; Toggle shows or hides the whole bubble object.
 */
using UnityEngine;

namespace ContactZoo.Characters
{
    public class WishBubble : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer _wishSprite;

        public void SetWish(Sprite wishSprite)
        {
            _wishSprite.sprite = wishSprite;
        }

        public void Toggle(bool show)
        {
            gameObject.SetActive(show);
        }
    }
}
