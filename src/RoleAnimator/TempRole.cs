/*
 * Drives a temporary role's animator before play. Start sets AniState to 9, and SetGameStart turns
 * the game on and activates the real role. DeadDone, called from TempRoleDead, returns to AniState
 * 0 and wakes the real role. The role field is hidden in the Inspector and must be set by other
 * code first.
 */
using UnityEngine;

/// <summary>
/// 游戏开始前或者提示音乐面板的展示
/// </summary>
public class TempRole : MonoBehaviour
{
    [HideInInspector]
    public RoleController role;
    private Animator _roleAnimator;
    public void SetGameStart()
    {

        MonoSingleton<GameManager>.Instance().IsGameOn = true;//在游戏实例化中设置游戏开始
        MonoSingleton<GameManager>.Instance().controller.SetMainBtnEnabe(true);
        role.gameObject.SetActive(true);
        _roleAnimator.SetInteger("AniState", 0);//角色跑步
    }

    private void Start()
    {
        _roleAnimator = GetComponent<Animator>();
        _roleAnimator.SetInteger("AniState", 9);
    }

    public void ChangeToDead()
    {
        _roleAnimator.SetInteger("AniState", 4);
    }

    public void DeadDone()
    {
        _roleAnimator.SetInteger("AniState", 0);//角色跑步
        ArouseRole();
    }



    public void ArouseRole()
    {
        role.DoArouseRole(true);//唤醒角色
    }
   
}
