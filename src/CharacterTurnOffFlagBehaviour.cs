/*
 * On entering its Animator state, sets the bool parameter named by _flag to false.
 */
using UnityEngine;

public class CharacterTurnOffFlagBehaviour : StateMachineBehaviour
{
    [SerializeField] private string _flag;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        animator.SetBool(_flag, false);
    }
}
