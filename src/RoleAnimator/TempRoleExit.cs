/*
 * Caches the animated object's TempRole on entering the state, and on each update tests whether
 * the layer-0 clip has reached its end.
 */
using UnityEngine;

public class TempRoleExit : StateMachineBehaviour {

    private TempRole role;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        role = animator.gameObject.GetComponent<TempRole>();
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
        {
        }
    }
}
