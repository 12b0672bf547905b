/*
 * Run-state behaviour. Entering shows the shadow and, only if the role is not already running,
 * switches it to Run and restores its normal body size. Every update in this state checks health
 * and moves the role to Dead at zero or below.
 */
using UnityEngine;
using Common;

/// <summary>
/// 角色跑步状态类 如果能跳入这个类 就代表角色可以自动执行跑步状态 进行打开碰撞体以及开启影子的动作
/// </summary>
public class RoleRun : StateMachineBehaviour
{
    private RoleController _controller;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _controller = animator.GetComponent<RoleController>();
        if (_controller == null)
        {
            return;
        }
        if (_controller.shadow != null)
        {
            _controller.shadow.gameObject.SetActive(true);//开启影子
        }
        // The guard keeps ChangeRoleStatus from being called again when the role is already in
        // Run.
        if (!_controller.playerStatus.Equals(RoleStatus.Run))
        {
            _controller.ChangeRoleStatus(RoleStatus.Run);//只有在角色不在跑步状态时才进行状态的转变 
            _controller.SetBodySizeForJump(false);//当不在奔跑状态时，让角色重新变成原先的大小  
        }
    }


    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (_controller == null)
        {
            return;
        }
        if (_controller.curHp <= 0)
        {
            _controller.ChangeRoleStatus(RoleStatus.Dead);
            _controller.SetBodySizeForJump(false);//当人死亡之后，角色变为正常大小
        }
    }



}
