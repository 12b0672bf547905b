/*
 * Bullet fired on a physics arc. The empty GameRefresh turns off scripted movement, and Init,
 * which runs only once, starts a coroutine that waits bulletDelayTime, turns on gravity and
 * applies force. Border contact always goes through the ground-collision path.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BulletParabola : Bullet
{
    [HideInInspector]
    public Rigidbody2D rigid;
    [HideInInspector]
    public Vector2 force;

    public override void GameRefresh(float dt)
    {
    }

    /// <summary>
    /// 弹道初始化
    /// </summary>
    public override void Init()
    {
        if (!isInit)
        {
            base.Init();
            rigid = transform.GetComponent<Rigidbody2D>();
            isGroundCollider = true;
            StartCoroutine("LaunchMove");
        }
    }

    public override void GroundCollider()
    {
        base.GroundCollider();
    }

    /// <summary>
    /// 开始抛物线运动
    /// </summary>
    /// <returns></returns>
    IEnumerator LaunchMove()
    {
        yield return new WaitForSeconds(bulletDelayTime);
        rigid.gravityScale = 1;
        rigid.AddForce(force);
    }
}
