using UnityEngine;

public class ContinueAttack : StateMachineBehaviour
{

    private RoleController _controller;
    private float _attackTime;

    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        _controller = animator.GetComponent<RoleController>();
        _attackTime = _controller.attackOffset;
    }

    // OnStateUpdate is called right after Animator.OnAnimatorMove(). Code that processes and affects root motion should be implemented here
    override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Calls DoAttackResult every attackOffset seconds while in this state, carrying the
        // overshoot forward. With offset 0.5, a frame ending at -0.02 leaves 0.48. An attackOffset
        // of 0 or less never attacks.
        if (_attackTime > 0)
        {
            _attackTime -= Time.deltaTime;
            if (_attackTime < 0)
            {
                _attackTime = _attackTime + _controller.attackOffset;
                _controller.DoAttackResult();
            }
        }

    }
}
