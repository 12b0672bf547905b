using UnityEngine;

public class ComboShow : StateMachineBehaviour
{


	// OnStateUpdate is called right after Animator.OnAnimatorMove(). Code that processes and affects root motion should be implemented here
	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		// After one full play of the clip, moves to AniState 3.
		if (stateInfo.normalizedTime >= 1)
		{
			animator.SetInteger("AniState", 3);


		}
	}
}
