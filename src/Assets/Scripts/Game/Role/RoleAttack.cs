using UnityEngine;

public class RoleAttack : StateMachineBehaviour
{
    private RoleController _controller;
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Caches the RoleController on entry. OnStateUpdate does nothing with it.
        _controller = animator.GetComponent<RoleController>();
    }

    // OnStateUpdate is called right after Animator.OnAnimatorMove(). Code that processes and affects root motion should be implemented here
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    }
}
