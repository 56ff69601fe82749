using UnityEngine;

/// <summary>
/// Clears the IsUgly flag as soon as this animator state is entered, so the flag only triggers the
/// transition once.
/// </summary>
public class CustomerUglyStateBehaviour : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        animator.SetBool("IsUgly", false);
    }
}
