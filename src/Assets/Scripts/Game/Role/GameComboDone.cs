/*
 * Sets AniState to 0 once the state's normalizedTime reaches 1.
 */
using UnityEngine;

public class GameComboDone : StateMachineBehaviour
{

	override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		if (stateInfo.normalizedTime >= 1)
		{
			animator.SetInteger("AniState", 0);
		}
	}
}
