/*
 * Marks a helper slot on the level, showing by opacity whether the helper is bought. Init stores
 * the config and bought state. SetDesiredPoint moves the marker to a station's stand position.
 * OnBuy switches it to the bought look.
 */
using ContactZoo.Configs;
using ContactZoo.Level;
using UnityEngine;

namespace ContactZoo.Characters
{
    public class HelperPawn : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer _spriteRenderer;

        [SerializeField] private StationTimer _helperTimer;

        private readonly Color BUY_COLOR = Color.white;
        /// <summary>
        /// Same white at half alpha, so an unbought helper appears semi-transparent.
        /// </summary>
        private readonly Color NOT_BUYED_COLOR = new Color(1, 1, 1, .5f);

        public IStationPoint DesiredPoint { get; private set; }
        public IHelperConfig Config { get; private set; }
        public bool IsBuyed { get; private set; }

        public void Init(bool isBuyed, IHelperConfig config)
        {
            _spriteRenderer.color = isBuyed ? BUY_COLOR : NOT_BUYED_COLOR;

            Config = config;
            IsBuyed = isBuyed;
        }

        public void SetDesiredPoint(IStationPoint point)
        {
            // The point must have a level object with a stand position, since it is read without
            // checks.
            transform.position = point.LevelObject.PlayerStandPosition.position;
            DesiredPoint = point;
        }

        public void OnBuy()
        {
            _spriteRenderer.color = BUY_COLOR;

            IsBuyed = true;
        }
    }
}
