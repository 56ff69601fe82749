namespace ContactZoo
{
    /// <summary>
    /// Character stats class for player and customers.
    /// </summary>
    public class CharacterStats : ICharacterStats
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CharacterStats"/> class.
        /// </summary>
        /// <param name="moneyCoeff">Value of Money Level calculated from Characters Save data.</param>
        /// <param name="walkCoeff">Value of Walk Level calculated from Characters Save data.</param>
        /// <param name="moodCoeff">Value of Mood Level calculated from Characters Save data.</param>
        /// <param name="serviceCoeff">Value of Service Level calculated from Characters Save data.</param>

        public CharacterStats(float moneyCoeff, float walkCoeff, float moodCoeff, float serviceCoeff)
        {
            // The levels stay 0 here. The coefficients are stored as given and do not depend on
            // any level.
            MoneyCoefficient = moneyCoeff;
            WalkCoefficient = walkCoeff;
            MoodCoefficient = moodCoeff;
            ServiceCoefficient = serviceCoeff;
        }

        /// <summary>
        /// Do not use, required for serializing
        /// </summary>
        public CharacterStats() : this(0f, 0f, 0f, 0f) { }

        public int MoneyLevel { get; protected set; }

        public int WalkLevel { get; protected set; }

        public int MoodLevel { get; protected set; }

        public int ServiceLevel { get; protected set; }

        /// <summary>
        /// Subclasses override these getters, so the value stored through the setter, including the
        /// zeros from the default constructor, is ignored there.
        /// </summary>
        public virtual float MoneyCoefficient { get; protected set; }

        public virtual float WalkCoefficient { get; protected set; }

        public virtual float MoodCoefficient { get; protected set; }

        public virtual float ServiceCoefficient { get; protected set; }
    }

    /// <summary>
    /// Coefficients come only from the serialized fields set in the editor. The levels always stay
    /// 0 for customers.
    /// </summary>
    [System.Serializable]
    public class CustomerStats : CharacterStats
    {
        [UnityEngine.SerializeField]
        private float _moneyCoefficient;
        [UnityEngine.SerializeField]
        private float _walkCoefficient;
        [UnityEngine.SerializeField]
        private float _moodCoefficient;
        [UnityEngine.SerializeField]
        private float _serviceCoefficient;

        public CustomerStats() { }


        /// <summary>
        /// This hides the base value, so whatever a base constructor assigned has no effect on what
        /// callers read.
        /// </summary>
        public override float MoneyCoefficient
        {
            get { return _moneyCoefficient; }
        }

        public override float WalkCoefficient
        {
            get { return _walkCoefficient; }
        }

        public override float MoodCoefficient
        {
            get { return _moodCoefficient; }
        }

        public override float ServiceCoefficient
        {
            get { return _serviceCoefficient; }
        }
    }

}
