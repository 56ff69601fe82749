/*
 * Draws a chair for a level object state. ACTIVE shows the base sprite and ACTIVE_UPGRADED the
 * upgraded one. FOR_ADD shows the base sprite at half opacity as a placeholder, and any other
 * state clears the sprite.
 */
using UnityEngine;

namespace ContactZoo.Level
{
    public class ChairObject : LevelObject
    {
        [SerializeField] private int _buyPrice = 300; 
        [SerializeField] private Sprite _upgradedSprite;
        [SerializeField] private int _upgradePrice;

        public Sprite Sprite => _sprite;
        public Sprite UpgradedSprite => _upgradedSprite;

        public override void Init(LevelObjectState state)
        {
            switch (state)
            {
                case LevelObjectState.ACTIVE:
                    SpriteRenderer.sprite = _sprite;
                    SpriteRenderer.color = Color.white;
                    break;
                case LevelObjectState.ACTIVE_UPGRADED:
                    SpriteRenderer.sprite = _upgradedSprite;
                    SpriteRenderer.color = Color.white;
                    break;
                case LevelObjectState.FOR_ADD:
                    SpriteRenderer.sprite = _sprite;
                    // Half alpha marks the FOR_ADD placeholder look.
                    SpriteRenderer.color = new Color(1f,1f,1f, 0.5f);
                    break;
                default:
                    SpriteRenderer.sprite = null;
                    // The colour is reset to opaque white in every other branch, so a later switch
                    // to an active state does not keep the half-transparent tint.
                    SpriteRenderer.color = Color.white;
                    break;
            }
        }
    }
}
