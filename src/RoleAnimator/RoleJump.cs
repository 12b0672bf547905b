/*
 * Animator behaviour for the jump state. It switches the role's body size to its jump setting on
 * entry, copies the current state info to the controller on every update, and restores the body
 * size on exit. Each callback returns early when the animated object has no RoleController.
 */
using UnityEngine;
using Common;

public class RoleJump : StateMachineBehaviour
{
    private RoleController roleController;

    #region StateMachineBehaviour
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        roleController = animator.GetComponent<RoleController>();
        if (roleController == null)
        {
            return;
        }
        roleController.SetBodySizeForJump(true);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (roleController == null)
        {
            return;
        }
        roleController.stateInfo = stateInfo;
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (roleController == null)
        {
            return;
        }
        roleController.SetBodySizeForJump(false);
    }
    #endregion
}
