/*
 * Bullet that waits bulletDelayTime, then tweens its scale to (scale, scale, 1) over costTime.
 * Base movement starts only after the delay has been counted down, and any border destroys it.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

public class ScaleBullet : Bullet
{
    public float scale;
    public float costTime;

    private Vector3 currentScale;

    public override void OnEnter()
    {
        base.OnEnter();
        currentScale = transform.localScale;
        // WaitForSeconds reads bulletDelayTime when the coroutine starts, so decrements from
        // GameRefresh do not shorten the wait.
        StartCoroutine("LaunchMove");
    }

    public override void GameRefresh(float dt)
    {
        //基类  =>   gun的reset的时候 giun传入参数完成传递
        if (bulletDelayTime > 0f)
        {
            bulletDelayTime -= dt;
        }
        else
        {
            //基类  =>   gun的reset的时候 giun传入参数完成传递
            base.GameRefresh(dt);
        }
    }

    IEnumerator LaunchMove()
    {
        yield return new WaitForSeconds(bulletDelayTime);
        transform.DOScale(new Vector3(scale, scale, 1), costTime);
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.CompareTag(Common.Tags.Border))
        {
            // Runs ground-hit handling before the bullet is destroyed.
            if (isGroundCollider)
            {
                GroundCollider();
            }
            Destroy(gameObject);
        }
    }
}
