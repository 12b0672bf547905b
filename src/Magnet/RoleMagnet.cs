/*
 * Runs a timed magnet effect on a child of the role. DoMagnetEffect activates this object and
 * fills the controller's magnet image. Update drains that image as time passes and deactivates the
 * object when time runs out.
 */
using Common;
using UnityEngine;

public class RoleMagnet : MonoBehaviour
{
    private float _magnetTime;
    private float _totalTime;
    private RoleController _roleController;
    private GameManager _manager;

    private void Awake()
    {
        _roleController = transform.parent.GetComponent<RoleController>();
        _manager = MonoSingleton<GameManager>.Instance();
    }

    public void DoMagnetEffect(float time)
    {
        _magnetTime = time;
        _totalTime = time;
        gameObject.SetActive(true);
        _roleController.magnetImage.fillAmount = 1;
    }

    private void Update()
    {
        Debug.Log("isInvincible ===== >" + _roleController.isInvincible);
        // The timer pauses while the game is not on. With 5 seconds total and 2 left, the image
        // shows a fill of 0.4.
        if (_manager.IsGameOn == false)
            return;
        if (_magnetTime > 0)
        {
            _magnetTime -= Time.deltaTime;
            _roleController.magnetImage.fillAmount = _magnetTime / _totalTime;
            if (_magnetTime <= 0)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
