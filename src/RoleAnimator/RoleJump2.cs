/*
 * Second-jump form of the jump behaviour. Entry sets the jump body size and the Jump2 status, each
 * update hands the state info to the controller, and exit restores the size. It has no null
 * checks, so the animated object must carry a RoleController.
 */
using UnityEngine;
using Common;

public class RoleJump2 : StateMachineBehaviour
{
    private RoleController roleController;


    #region StateMachineBehaviour
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        roleController = animator.GetComponent<RoleController>();
        roleController.SetBodySizeForJump(true);
        roleController.playerStatus = RoleStatus.Jump2;
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        roleController.stateInfo = stateInfo;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        roleController.SetBodySizeForJump(false);

    }
    #endregion
}
