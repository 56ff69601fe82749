/*
 * Base for clickable level bonuses that fade in when they spawn and go away when tapped. Start
 * stops any autoplaying animation and fades the sprite from transparent up to _maxAlpha. One of
 * the two Init overloads rolls the bonus amount between its bounds. A click plays a sound,
 * disables the collider, plays the pickup animation and asks the level controller to remove the
 * bonus after _destructionDelayTime. Subclasses read the rolled value and extend the click.
 */
using System.Collections;
using ContactZoo.Controllers;
using ContactZoo.Sound;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ContactZoo.Level
{
    [RequireComponent(typeof(Collider2D))]
    public abstract class LevelBonus : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private float _fadeInTime = 1f;
        [SerializeField] private float _maxAlpha = 0.5f;
        [SerializeField] private float _destructionDelayTime = 0.45f;
        
        private Collider2D _collider;
        [SerializeField] private SpriteRenderer _spriteRenderer;
        [SerializeField] private Animation _animation;
        private IEnumerator _fadeInCoroutine;
        
        protected StandardLevelController _levelController;
        /// <summary>
        /// -1 marks a value not yet rolled; each subclass reads only the one its Init overload
        /// fills.
        /// </summary>
        protected float _floatValue = -1;
        protected int _intValue = -1;

        public SpriteRenderer SpriteRenderer => _spriteRenderer;
        /// <summary>
        /// The collider is looked up on first use and cached.
        /// </summary>
        public Collider2D Collider => _collider != null ? _collider : (_collider = GetComponent<Collider2D>());
        
        public abstract BONUS_TYPE BonusType { get; }

        private void Start()
        {
            if (_animation != null)
            {
                _animation.Stop();
            }
  
            StartFadeIn();
        }

        public virtual void Init(float minValue, float maxValue, StandardLevelController controller)
        {
            _levelController = controller;
            // With equal bounds the bound is used directly; otherwise the float Random.Range
            // includes both ends, so bounds 2 and 5 can yield 3.7.
            _floatValue = minValue == maxValue ? minValue : Random.Range(minValue, maxValue);
        }

        public virtual void Init(int minValue, int maxValue, StandardLevelController controller)
        {
            _levelController = controller;
            // The int Random.Range excludes maxValue, so bounds 10 and 20 yield 10 to 19; equal
            // bounds give that value.
            _intValue = minValue == maxValue ? minValue: Random.Range(minValue, maxValue);
        }

        protected void StartFadeIn()
        {
            // A running fade is stopped first so two coroutines never both set the sprite colour.
            if (_fadeInCoroutine != null)
            {
                StopCoroutine(_fadeInCoroutine);
            }
            
            _fadeInCoroutine = FadeCoroutine(0f, _maxAlpha, _fadeInTime);
            
            StartCoroutine(_fadeInCoroutine);
        }

        private IEnumerator FadeCoroutine(float startAlpha, float endAlpha, float time)
        {
            var currentTime = 0f;
        
            while (currentTime < time)
            {
                // Example: with a 1 s fade and 0.5 max alpha, after 0.5 s the alpha is
                // SmoothStep(0, 0.5, 0.5) = 0.25.
                currentTime += Time.deltaTime;
                // SmoothStep is fed the fraction of the fade done, so the curve spans the whole
                // fade time.
                SpriteRenderer.color = new Color(1f, 1f, 1f, Mathf.SmoothStep(startAlpha, endAlpha, currentTime / time));
                yield return null;
            }
            
            // The end alpha is set exactly after the loop; with a zero fade time the loop never
            // runs and this sets it at once.
            SpriteRenderer.color = new Color(1f, 1f, 1f, endAlpha);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            GlobalSingleton<WwiseAudioControlService>.Instance.TriggerEvent("Play_GetBonus");
            
            // Disabling the collider stops more clicks from paying out again during the removal
            // delay.
            Collider.enabled = false;
            
            if (_animation != null)
            {
                _animation.Play();
            }
            
            // _levelController comes from Init; the delay leaves time for the pickup animation to
            // play.
            _levelController.RemoveBonus(this, _destructionDelayTime);
        }

        public enum BONUS_TYPE : byte
        {
            NONE, MOOD, MONEY
        }
    }
}
