/*
 * Asset holding a dialog character's name and its sprites for each mood. GetSprite maps a
 * DialogAvatarStates value to one of those sprites.
 */
using UnityEngine;

namespace ContactZoo.Dialogs
{
    [CreateAssetMenu(menuName = "Contact Zoo/New Dialog Avatar")]
    public class DialogAvatar : ScriptableObject, IDialogAvatar
    {
        [SerializeField]
        private string _name;

        [SerializeField]
        private Sprite _fullSizeSprite;

        [SerializeField]
        private Sprite _normalSprite;

        [SerializeField]
        private Sprite _happySprite;

        [SerializeField]
        private Sprite _confusedSprite;

        public string Name
        {
            get { return _name; }
        }

        public Sprite FullSizeSprite
        {
            get { return _fullSizeSprite; }
        }

        /// <summary>
        /// The neutral state is stored in the _normalSprite field.
        /// </summary>
        public Sprite NeutralSprite
        {
            get { return _normalSprite; }
        }

        public Sprite HappySprite
        {
            get { return _happySprite; }
        }

        public Sprite ConfusedSprite
        {
            get { return _confusedSprite; }
        }

        public Sprite GetSprite(DialogAvatarStates state)
        {
            switch (state)
            {
                case DialogAvatarStates.HAPPY:
                    return _happySprite;

                case DialogAvatarStates.NEUTRAL:
                    return _normalSprite;

                case DialogAvatarStates.CONFUSED:
                    return _confusedSprite;
                
                // Any state other than happy, neutral or confused falls back to the full-size
                // sprite.
                default:
                    return _fullSizeSprite;
            }
        }
    }
}
