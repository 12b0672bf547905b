/*
 * Counts changeTime seconds down after GameChangeStart, skipping paused frames, and on reaching
 * zero asks GameManager's controller for one background change; it then idles until
 * GameChangeStart runs again.
 */
using UnityEngine;

/// <summary>
/// 背景切换：开始后经过changeTime秒（暂停时不计时）切换到新的背景场景
/// </summary>
public class BGChangeController : MonoBehaviour
{
    public float changeTime = 60f;
    private float _currentTime;
    private bool _isPause;

    public void PauseBgChange(bool isPause)
    {
        _isPause = isPause;
    }

    public void GameChangeStart()
    {
        _currentTime = changeTime;
        _isPause = false;
    }

    void Update()
    {
        if (_isPause || _currentTime <= 0)
        {
            return;
        }
        _currentTime -= Time.deltaTime;
        if (_currentTime <= 0)
        {
            MonoSingleton<GameManager>.Instance().controller.BackGroundChange(false);
        }
    }
}
