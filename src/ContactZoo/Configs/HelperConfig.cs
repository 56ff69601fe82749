/*
 * Designer-made asset for a helper: ID, name, pawn, animator, stats, upgrade sprite, vertical
 * offset, base speed and cost. Values are exposed read-only through IHelperConfig.
 */
using ContactZoo.Characters;
using UnityEngine;

namespace ContactZoo.Configs
{
    [CreateAssetMenu(menuName = "Contact Zoo/New Helper")]
    public class HelperConfig : ScriptableObject, IHelperConfig
    {
        #region	VARIABLES
        [SerializeField, UniqueIdentifier] private string _id;
        [SerializeField] private string _name;
        [SerializeField] private HelperPawn _pawn = null;
        [SerializeField] private RuntimeAnimatorController _animatorController = null;
        [SerializeField] private CustomerStats _stats = null;
        [SerializeField] private Sprite _upgradeSprite = null;

        /// <summary>
        /// These defaults apply only to newly created assets; existing assets keep their saved
        /// values.
        /// </summary>
        [SerializeField] private float _verticalOffset = 1.4f;

        [SerializeField] private float _baseSpeed = 2f;

        [SerializeField] private int _cost = 300;
        #endregion

        #region PROPERTIES
        public string ID { get { return _id; } }
        public string Name { get { return _name; } }
        public HelperPawn Pawn { get { return _pawn; } }
        public RuntimeAnimatorController AnimatorController { get { return _animatorController; } }
        public ICharacterStats Stats { get { return _stats; } }
        public float VerticalOffset => _verticalOffset;
        public float BaseSpeed => _baseSpeed;
        public int Cost => _cost;
        public Sprite UpgradeSprite => _upgradeSprite;
        #endregion
    }
}
