using UnityEngine;

public class AttackFire : StateMachineBehaviour
{
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Clears Fire on entry so the attack does not fire again.
        animator.SetBool("Fire", false);
    }

}
