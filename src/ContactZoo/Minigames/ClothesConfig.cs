/*
 * Asset holding a body garment's sprite and its icon. Type is fixed to BODY, so code reading it
 * through IClothesConfig can tell which WearType slot it fills.
 */
namespace ContactZoo.Minigames
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "Contact Zoo/Minigames/Two from Four/Clothes config")]
    public class ClothesConfig : ScriptableObject, IClothesConfig
    {
        [SerializeField]
        private Sprite _bodyWear;
        [SerializeField]
        private Sprite _bodyWearIcon;

        public Sprite Wear => _bodyWear;
        public Sprite WearIcon => _bodyWearIcon;
        public WearType Type => WearType.BODY;
    }
}
