using UnityEngine;

/// <summary>
/// 掉落的金币：等待curMoveTime后，在moveToTargetPosTime内飞向金币计数，到达后销毁
/// </summary>
public class GoldIcon : MonoBehaviour
{
    /// <summary>
    /// 金币倍率（双倍金币道具为2）
    /// </summary>
    public static float goldRadio = 1;

    public bool isAutoMove;
    public float curMoveTime;
    public float moveToTargetPosTime = 1;

    private float _runTime;
    private Vector3 _startPos;

    protected virtual Transform GetTarget()
    {
        GameManager manager = MonoSingleton<GameManager>.Instance();
        return manager.controller == null ? null : manager.controller.GetMainGame().goldCollect;
    }

    /// <summary>
    /// Waits out curMoveTime first, then lerps from the position it held when the flight began
    /// toward the target's current position.
    /// </summary>
    void Update()
    {
        if (!isAutoMove) return;
        if (curMoveTime > 0)
        {
            curMoveTime -= Time.deltaTime;
            return;
        }
        // _runTime is still 0 only on the first flight frame, so the start point is captured once.
        if (_runTime == 0) _startPos = transform.position;
        Transform target = GetTarget();
        _runTime += Time.deltaTime;
        // A non-positive flight time finishes at once. Without a target the coin stays put but is
        // still destroyed on schedule.
        float percent = moveToTargetPosTime > 0 ? Mathf.Clamp01(_runTime / moveToTargetPosTime) : 1;
        if (target != null)
        {
            transform.position = Vector3.Lerp(_startPos, target.position, percent);
        }
        if (percent >= 1)
        {
            isAutoMove = false;
            Destroy(gameObject);
        }
    }
}
