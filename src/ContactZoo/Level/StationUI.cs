/*
 * Drives a station's combo display through two animators, one for female customers and one for
 * male, using the integer parameter "ComboState". Setting a combo for one gender first sets the
 * other animator to 0, so at most one holds a non-zero value. HideCombo, which Init calls, sets
 * both to 0.
 */
using UnityEngine;

namespace ContactZoo.Level
{
    public class StationUI : MonoBehaviour
    {
        [SerializeField] private Animator _womenComboAnimator;
        [SerializeField] private Animator _menComboAnimator;
        
        private const string COMBO_STATE_VAL = "ComboState";

        public void Init()
        {
            HideCombo();
        }

        public void SetCombo(int value, Characters.CustomerGender gender)
        {
            Animator animator;
            // Any gender other than FEMALE drives the men's animator.
            if (gender == Characters.CustomerGender.FEMALE)
            {
                animator = _womenComboAnimator;
                _menComboAnimator.SetInteger(COMBO_STATE_VAL, 0);
            }
            else
            {
                animator = _menComboAnimator;
                _womenComboAnimator.SetInteger(COMBO_STATE_VAL, 0);
            }

            animator.SetInteger(COMBO_STATE_VAL, value);
        }
        
        public void HideCombo()
        {
            _womenComboAnimator.SetInteger(COMBO_STATE_VAL, 0);
            _menComboAnimator.SetInteger(COMBO_STATE_VAL, 0);
        }
    }
}
