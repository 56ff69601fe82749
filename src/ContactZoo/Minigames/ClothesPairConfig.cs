/*
 * Asset pairing one body-wear config with one neck-wear config, plus a sprite for the pair. Both
 * configs are exposed only through IClothesConfig, so readers get the wear sprite, icon and
 * WearType without the concrete asset types.
 */
namespace ContactZoo.Minigames
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "Contact Zoo/Minigames/Two from Four/Pair of clothes config")]
    public class ClothesPairConfig : ScriptableObject
    {
        [SerializeField]
        private ClothesConfig _bodyWearConfig;
        [SerializeField]
        private NeckClothesConfig _neckWearConfig;

        [SerializeField]
        private Sprite _pairSprite;

        public IClothesConfig BodyWearConfig => _bodyWearConfig;
        public IClothesConfig NeckClothesConfig => _neckWearConfig;
        public Sprite PairSprite => _pairSprite;
    }
}
