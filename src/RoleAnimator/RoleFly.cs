/*
 * Animator state behaviour for flight. Entering sets the role to Fly, stops its rigidbody and
 * shows the wings, and leaving hides them again, using the controller cached on entry.
 */
using UnityEngine;
using Common;

public class RoleFly : StateMachineBehaviour
{
    private RoleController _controller;

    #region StateMachineBehaviour
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _controller = animator.GetComponent<RoleController>();
        
        _controller.playerStatus = RoleStatus.Fly;
        _controller.rigid.velocity = Vector3.zero;
        _controller.RefreshFlyStatus(true);//显示翅膀
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _controller.RefreshFlyStatus(false);//隐藏翅膀
    }
    #endregion
}
