/*
 * On entering the state, an attached Monster that is not already idle is set to Idle, and AniState
 * is set to 0.
 */
using UnityEngine;
using Common;

public class Idles : StateMachineBehaviour
{

    private Monster controller;

    //当Animation出现的时候的一帧进行执行的代码
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        controller = animator.GetComponent<Monster>();
        // Objects without a Monster are ignored.
        if (controller == null)
        {
            return;
        }
        if (controller.status != RoleStatus.Idle)
        {
            controller.status = RoleStatus.Idle;
            animator.SetInteger("AniState", 0);
        }
    }

}
