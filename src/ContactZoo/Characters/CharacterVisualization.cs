/*
 * Holds a character's Animator and SpriteRenderer and exposes them through lazily cached
 * properties, so Character.Awake can read them whatever order components initialize in.
 */
using UnityEngine;


namespace ContactZoo.Characters
{
    [RequireComponent(typeof(SpriteRenderer))]
    [RequireComponent(typeof(Animator))]
    public class CharacterVisualization : MonoBehaviour
    {
        private Animator _animator;
        private SpriteRenderer _spriteRenederer;
        private int _oldIndex = 0;
        private int _currentIndex = 0;
        private float _verticalOffset = 0f;

        public Animator Animator
        {
            get
            {
                if (_animator == null)
                {
                    _animator = GetComponent<Animator>();
                }

                return _animator;
            }
        }

        public SpriteRenderer SpriteRenderer
        {
            get
            {
                if (_spriteRenederer == null)
                {
                    _spriteRenederer = GetComponent<SpriteRenderer>();
                }
                return _spriteRenederer;
            }
        }

        public void SetVerticalOffset(float verticalOffset)
        {
            // Replaces the whole local position, so x and z are reset to 0 along with the new
            // vertical offset.
            transform.localPosition = new Vector2(0, verticalOffset);
            _verticalOffset = verticalOffset;
        }

    }
}
