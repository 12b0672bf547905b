/*
 * On entering the idle state, a role that is not dead is marked Idle and its AniState parameter is
 * reset to 0, while a dead role is left alone.
 */
using UnityEngine;
using Common;

public class RoleIdle : StateMachineBehaviour
{
    private RoleController roleController;
    #region StateMachineBehaviour

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        roleController = animator.GetComponent<RoleController>();

        if (roleController.playerStatus != RoleStatus.Dead)
        {  //如果还没死 初始化状态为奔跑状态
            roleController.playerStatus = RoleStatus.Idle;
            animator.SetInteger("AniState", 0);
        }
    }
    #endregion
}
