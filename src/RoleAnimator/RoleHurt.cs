/*
 * Ends the hurt animation state: once the layer-0 clip has played through, the role goes to Run if
 * it is on the ground and to Fly otherwise.
 */
using UnityEngine;
using Common;

public class RoleHurt : StateMachineBehaviour {

    private RoleController _controller;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _controller = animator.GetComponent<RoleController>();
    }


    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Checks layer 0 whatever layerIndex is, and repeats the status change on each update
        // until the animator leaves this state.
        if (animator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
        {
            //受伤状态之后 如果在地上 那么为run状态 如果不在地上为fly状态
            if (_controller.isInGround())
            {
                _controller.ChangeRoleStatus(RoleStatus.Run);
            }
            else
            {
                _controller.ChangeRoleStatus(RoleStatus.Fly);
            }
        }
    }


}
