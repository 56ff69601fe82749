/*
 * Asset holding a neck garment's sprite and its icon. Type is fixed to NECK, so code reading it
 * through IClothesConfig can tell its slot.
 */
namespace ContactZoo.Minigames
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "Contact Zoo/Minigames/Two from Four/Neck clothes config")]
    public class NeckClothesConfig : ScriptableObject, IClothesConfig
    {
        [SerializeField]
        private Sprite _neckWear;
        [SerializeField]
        private Sprite _neckWearIcon;

        public Sprite Wear => _neckWear;

        public Sprite WearIcon => _neckWearIcon;

        public WearType Type => WearType.NECK;
    }
}
