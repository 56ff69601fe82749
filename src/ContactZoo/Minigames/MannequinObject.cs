/*
 * Mannequin with separate body and neck wear images, both hidden in Awake. Init hides them again
 * to reset the mannequin for a new round.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ContactZoo.Minigames
{
    public class MannequinObject : MonoBehaviour
    {
        [SerializeField]
        private Image _bodyWearImage;
        [SerializeField]
        private Image _neckWearImage;

        private void Awake()
        {
            _bodyWearImage.enabled = false;
            _neckWearImage.enabled = false;
        }

        public void Init()
        {
            Awake();
        }

        /// <summary>
        /// Shows the sprite in the image that matches the slot. A WearType other than NECK or BODY
        /// changes nothing.
        /// </summary>
        public void SetWear(WearType slot, Sprite wear)
        {
            switch (slot)
            {
                case WearType.NECK:
                    _neckWearImage.sprite = wear;
                    _neckWearImage.enabled = true;
                    _neckWearImage.preserveAspect = true;
                    break;
                case WearType.BODY:
                    _bodyWearImage.sprite = wear;
                    _bodyWearImage.enabled = true;
                    _bodyWearImage.preserveAspect = true;
                    break;
            }
        }
    }
}
