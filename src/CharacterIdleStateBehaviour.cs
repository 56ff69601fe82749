/*
 * Drives a timed switch between two idle variants from inside an Animator state. Entering the
 * state clears the IsSecondIdle and ForcedIdle parameters and starts a coroutine that sets
 * IsSecondIdle after a random wait, and leaving the state stops that coroutine. A
 * StateMachineBehaviour cannot run coroutines itself, so the coroutine runs on a MonoBehaviour
 * found on the animator's GameObject and cached in _parentMonobehaviour.
 */
using System.Collections;
using UnityEngine;

public class CharacterIdleStateBehaviour : StateMachineBehaviour
{
    
    private MonoBehaviour _parentMonobehaviour;

    private IEnumerator _switchCoroutine;
    private const float MIN_SWITCH_TIME = 5f;
    private const float MAX_SWITCH_TIME = 10f;
    private const string ANIMATOR_SECOND_IDLE_STR = "IsSecondIdle";
    private const string ANIMATOR_FORCED_IDLE_STR = "ForcedIdle";
    

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        animator.SetBool(ANIMATOR_SECOND_IDLE_STR, false);
        animator.SetBool(ANIMATOR_FORCED_IDLE_STR, false);

        // Coroutines cannot be started on an inactive GameObject, so nothing is scheduled while it
        // is inactive.
        if (animator.gameObject.activeSelf)
        {
            if (_parentMonobehaviour == null)
            {
                _parentMonobehaviour = animator.gameObject.GetComponent<MonoBehaviour>();
            }
            
            // Re-entering the state restarts the timer instead of letting an earlier wait also
            // fire.
            if(_switchCoroutine != null){
                _parentMonobehaviour.StopCoroutine(_switchCoroutine);
            }
            _switchCoroutine = SwitchToSecondIdleCoroutine(animator);
            _parentMonobehaviour.StartCoroutine(_switchCoroutine);
        }

    }

    IEnumerator SwitchToSecondIdleCoroutine(Animator animator)
    {
        // The float overload of Random.Range includes both ends, so the wait is 5 to 10 seconds.
        float awaitTime = Random.Range(MIN_SWITCH_TIME, MAX_SWITCH_TIME);
        yield return new WaitForSeconds(awaitTime);
        animator.SetBool(ANIMATOR_SECOND_IDLE_STR, true);
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
        if (_switchCoroutine != null && _parentMonobehaviour != null && animator.gameObject.activeSelf)
        {
            _parentMonobehaviour.StopCoroutine(_switchCoroutine);
        }
    }
}
