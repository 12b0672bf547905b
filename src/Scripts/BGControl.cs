/*
 * Scrolls its own transform left at speed times GameManager's speed coefficient while the game is
 * on, and publishes the latest instance as Instance. ChangeMovingMode stops that scrolling for
 * good. It then starts a coroutine that, on each frame the game is on, moves the run player right
 * at roleRunSpeed.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 关卡道路：游戏进行中向左移动；到达关卡终点后停止移动，角色跑向终点（RunToEnd）
/// </summary>
public class BGControl : MonoBehaviour
{
    public static BGControl Instance;
    public float speed = 3f;
    public float roleRunSpeed = 3f;
    private bool _isMoving = true;
    private GameManager _manager;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        _manager = MonoSingleton<GameManager>.Instance();
    }

    void OnDestroy()
    {
        // Only clears Instance when it still points here, so a newer instance survives.
        if (Instance == this) Instance = null;
    }

    void Update()
    {
        if (_isMoving && _manager.IsGameOn)
        {
            transform.localPosition -= new Vector3(speed * _manager.GetSpeedCoeficent * Time.deltaTime, 0, 0);
        }
    }

    public void ChangeMovingMode()
    {
        _isMoving = false;
        StartCoroutine("RunToEnd");
    }

    IEnumerator RunToEnd()
    {
        Transform role = _manager.controller.runPlayer.transform;
        while (true)
        {
            if (_manager.IsGameOn)
            {
                role.position += new Vector3(roleRunSpeed * Time.deltaTime, 0, 0);
            }
            yield return null;
        }
    }
}
