/*
 * Designer-made asset for one customer type: name, animator, ghost sprite, base speed, start mood
 * bounds, gender, stats, vertical offset, wish indexes and three score coefficients. At runtime
 * all values are exposed read-only through the ICustomerConfig properties, and nothing in this
 * class changes them.
 */
using ContactZoo.Characters;
using UnityEngine;

namespace ContactZoo.Configs
{
    [CreateAssetMenu(menuName = "Contact Zoo/New Customer")]
    public class CustomerConfig : ScriptableObject, ICustomerConfig
    {
        #region	VARIABLES

        [SerializeField] private string _name;
        [SerializeField] private RuntimeAnimatorController _animatorController = null;
        [SerializeField] private Sprite _ghostSprite = null;

        [SerializeField] private float _baseSpeed;

        [SerializeField] private CustomerMood _startMoodMin;
        [SerializeField] private CustomerMood _startMoodMax;
        [SerializeField] private CustomerGender _gender;

        /// <summary>
        /// Holds indexes rather than wishes; the code that reads them decides what they point into.
        /// </summary>
        [SerializeField] private int[] _wishIndexes = null;
        [SerializeField] private CustomerStats _stats = null;
        [SerializeField] private float _verticalOffset = 0f;


		/// <summary>
		/// Range limits these to 0–1 only in the Inspector; values set in the serialized data in
		/// other ways are not clamped.
		/// </summary>
		[Header("Score coefficients")]
		[SerializeField, Range(0f, 1f)] private float _mediumScoreCoefficient;
		[SerializeField, Range(0f, 1f)] private float _goodScoreCoefficient;
		[SerializeField, Range(0f, 1f)] private float _perfectScoreCoefficient;

		#endregion

		#region PROPERTIES

		public string Name { get { return _name; } }
        public RuntimeAnimatorController AnimatorController { get { return _animatorController; } }

        public float BaseSpeed { get { return _baseSpeed; } }

        public CustomerMood StartMoodMin { get { return _startMoodMin; } }
        public CustomerMood StartMoodMax { get { return _startMoodMax; } }
        public CustomerGender Gender { get { return _gender; } }
        public ICharacterStats Stats { get { return _stats; } }
		public float VerticalOffset => _verticalOffset;
		public float MediumScoreCoefficient => _mediumScoreCoefficient;
		public float GoodScoreCoefficient => _goodScoreCoefficient;
		public float PerfectScoreCoefficient => _perfectScoreCoefficient;

        public int[] WishIndexes { get { return _wishIndexes; } }
        public Sprite GhostSprite => _ghostSprite;
        #endregion
    }
}
