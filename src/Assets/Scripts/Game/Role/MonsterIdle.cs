/*
 * On entering the state, resets the Monster's status to Idle and AniState to 0 unless it is
 * already idle; a Monster component is required.
 */
using UnityEngine;
using Common;

public class MonsterIdle : StateMachineBehaviour
{

	//当Animation出现的时候的一帧进行执行的代码
	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
        Monster control = animator.GetComponent<Monster>();
        if (!control.status.Equals(RoleStatus.Idle))
		{
            control.status = RoleStatus.Idle;
            animator.SetInteger("AniState", 0);
		}
	}
}
