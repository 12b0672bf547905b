/*
 * When the countdown state exits, this resumes play. The game controller continues, the role and
 * monsters start moving again, and the current monster continues if there is one. Then the
 * countdown object hides itself.
 */
using UnityEngine;

public class TimeLeft : StateMachineBehaviour
{
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        MonoSingleton<GameManager>.Instance().controller.GameStartOrContinue();
        MonoSingleton<GameManager>.Instance().controller.runPlayer.RoleConatrollContinue();
        MonoSingleton<GameManager>.Instance().controller.runPlayer.mainGame.MonsterState(false);//怪物继续移动
        if (MonoSingleton<GameManager>.Instance().controller.currentMonster != null)
            MonoSingleton<GameManager>.Instance().controller.currentMonster.MonsterContinue();
        animator.SetBool("isShow", false);
        animator.gameObject.SetActive(false);
    }
}
