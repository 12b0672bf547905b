/*
 * Counts down the role's invincibility, showing the remaining share on the role's invincibility
 * image and a UI mask. RoleController.SetInvincibleStatus(true) calls DoInvincible, which
 * activates this object. Update then subtracts scaled frame time only while the game is on. At
 * zero it hides itself and the mask and calls SetInvincibleStatus(false).
 */
using UnityEngine;
using UnityEngine.UI;

public class RoleInvincible : MonoBehaviour
{
    [HideInInspector]
    public float invincibleTime;
    private float currentTime = 0;
    private RoleController _role;
    private GameManager _manager;
    private Image _wudiMask;

    /// <summary>
    /// Hides the mask and this object, so the countdown stays off until DoInvincible activates it.
    /// </summary>
    void Start()
    {
        _manager = MonoSingleton<GameManager>.Instance();
        _role = transform.parent.GetComponent<RoleController>();
        if (_wudiMask == null)
        {
            _wudiMask = GameObject.Find("Canvas/UI/GamePanel/GamePlaying/Mask").GetComponent<Image>();
            
        }
        _wudiMask.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (_manager.IsGameOn)
        {
            if (currentTime > 0)
            {
                currentTime -= Time.deltaTime;
                // For example, 3 left of 6 gives a fill of 0.5 on both images.
                float remainingRatio = currentTime / invincibleTime;
                _role.invincibleImage.fillAmount = remainingRatio;
                _wudiMask.fillAmount = remainingRatio;        //无敌遮罩效果
            }
            else
            {
                gameObject.SetActive(false);
                _role.SetInvincibleStatus(false);
                _wudiMask.gameObject.SetActive(false);
            }
        }
    }

    public void DoInvincible(float time)
    {
        invincibleTime = time;
        currentTime = time;
        // The mask is also looked up here in case DoInvincible runs before Start has cached it.
        if (_wudiMask == null)
        {
            _wudiMask = GameObject.Find("Canvas/UI/GamePanel/GamePlaying/Mask").GetComponent<Image>();
        }
        _wudiMask.gameObject.SetActive(true);
        _wudiMask.fillAmount = 1;
        gameObject.SetActive(true);
    }
}
