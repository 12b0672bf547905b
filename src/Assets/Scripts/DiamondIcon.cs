/*
 * Like GoldIcon, but flies to the current run's diamond counter, or gets null when GameManager has
 * no controller.
 */
using UnityEngine;

/// <summary>
/// 掉落的钻石：与金币相同，飞向钻石计数
/// </summary>
public class DiamondIcon : GoldIcon
{
    protected override Transform GetTarget()
    {
        GameManager manager = MonoSingleton<GameManager>.Instance();
        return manager.controller == null ? null : manager.controller.GetMainGame().gainDiamond.transform;
    }
}
