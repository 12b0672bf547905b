/*
 * Watches for the right-hand border entering this trigger, then turns on free monster spawning in
 * the main game and destroys the parent object, so the switch happens once.
 */
using UnityEngine;
using System;
using DG.Tweening;
using Common;

/// <summary>
/// 摄像机转向碰撞体（该碰撞体的父对象为摄像机右转的位置） 
/// </summary>
public class RoadChange : MonoBehaviour
{

    private void OnTriggerEnter2D(Collider2D coll)
    {
        //当碰到碰撞体时，转为怪物可Runplayer随意生成状态
        if (coll.gameObject.CompareTag(Tags.Border)&&coll.gameObject.name.Equals("Right") )
        {
            MonoSingleton<GameManager>.Instance().controller.GetMainGame().creator.enabelCreatorMonstor = true;
            Destroy(transform.parent.gameObject);
        }
    }
}
