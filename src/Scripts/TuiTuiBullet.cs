/*
 * Pushing bullet: ordinary monsters it touches are captured, detached from their parent and
 * dragged along by the bullet's own per-step movement for tuiTime seconds, after which it
 * explodes. The explosion path, OnBombTrigger, first hands captured monsters back to the road,
 * then deals area damage once through DoBomb, then runs the base bullet's explosion. Bosses and
 * HarmProp targets are damaged directly instead of captured, and hitting a Border releases
 * captives and destroys the bullet.
 */
using System.Collections.Generic;
using Common;
using UnityEngine;

public class TuiTuiBullet : Bullet
{
    /// <summary>
    /// 怪物列表 
    /// </summary>
    public List<Monster> enemyList;

    /// <summary>
    /// 推进时间
    /// </summary>
    public float tuiTime;

    /// <summary>
    /// 当前推进时间
    /// </summary>
    private float curTuiTime;

    /// <summary>
    /// 触发后
    /// </summary>
    private bool isTrigger;

    /// <summary>
    /// Set by the first DoBomb, so area damage is dealt at most once per bullet.
    /// </summary>
    private bool isBomb;

    /// <summary>
    /// Bullet position at the previous push step, used to work out how far the captives must move.
    /// </summary>
    private Vector3 lastPos;
    /// <summary>
    /// 碰撞处理
    /// </summary>
    /// <param name="coll"></param>
    public override void DoTrigger(Collider2D coll)
    {
        if (isEnable)
        {
            // 碰到边界物体
            if (coll.gameObject.CompareTag(Tags.Border))
            {
                if (isGroundCollider)
                {
                    GroundCollider();
                }

                // Captives are returned to the road before the bullet is destroyed, so none stay
                // detached and inactive.
                EnemyListReset();
                Destroy(gameObject);
            }
            // 碰到目标
            else if (coll.gameObject.CompareTag(Tags.HarmProp))
            {
                BaseEntity baseEntity = coll.gameObject.GetComponent<BaseEntity>();
                if (baseEntity.enableHurt)
                {

                    _audioManager.PlayEffect(StaticConfig.Audio_HitTarget);

                    if (isAreaAttack)
                    {
                        // Area hits come from a circle cast of colliderRadius along Vector2.up,
                        // and both Monster and HarmProp objects it hits are damaged.
                        RaycastHit2D[] raycastHit2Ds = Physics2D.CircleCastAll(transform.position, colliderRadius, Vector2.up);
                        int length = raycastHit2Ds.Length;
                        for (int i = 0; i < length; i++)
                        {
                            GameObject hitObject = raycastHit2Ds[i].collider.gameObject;
                            if (hitObject.CompareTag(Tags.Monster) || hitObject.CompareTag(Tags.HarmProp))
                            {
                                BaseEntity monsterEntity = hitObject.gameObject.GetComponent<BaseEntity>();
                                // Colliders on child objects resolve the entity from their parent.
                                if (monsterEntity == null)
                                {
                                    monsterEntity = hitObject.transform.parent.GetComponent<BaseEntity>();
                                }
                                if (monsterEntity.enableHurt)
                                {
                                    monsterEntity.DoHurt(damage, true);
                                }
                            }
                        }
                    }
                    else if (baseEntity.enableHurt)
                    {
                        baseEntity.DoHurt(damage, true);
                    }

                    if (autoDestory)
                        OnBombTrigger();
                }
            }
            else if (coll.gameObject.CompareTag(Tags.Bullet))
            {
                Bullet other = coll.gameObject.GetComponent<Bullet>();
                // Only bullets flagged as destructible are exploded; others are left untouched and
                // this bullet carries on.
                if (other.enabelBulletDestroyed)
                {
                    other.OnBombTrigger();

                    if (autoDestory)
                        OnBombTrigger();
                }
            }

            else if (coll.gameObject.CompareTag(Tags.Monster))
            {
                Monster monster = coll.gameObject.GetComponent<Monster>();
                if (monster.isBoss)
                {
                    if (monster.enableHurt)
                    {
                        if (isAreaAttack)
                        {
                            // Area attacks against a boss go through DoBomb, so the isBomb guard
                            // limits them to one.
                            DoBomb();
                        }
                        else if (monster.enableHurt)
                        {
                            monster.DoHurt(damage, true);
                        }

                        if (autoDestory)
                            OnBombTrigger();
                    }
                }

                else
                {
                    // Capture: the monster joins the carried list and is flagged inactive.
                    enemyList.Add(monster);
                    monster.isActive = false;

                    Vector3 pos = monster.transform.position;

                    // SetParent with worldPositionStays false would move the monster to its old
                    // local coordinates, so the saved world position is restored.
                    monster.transform.SetParent(null, false);
                    monster.transform.position = pos;
           

                    // Only the first capture starts the push timer; later captures join the
                    // running push without extending it.
                    if (!isTrigger)
                    {
                        curTuiTime = tuiTime;
                        isTrigger = true;
                        lastPos = this.transform.position;
                    }
                }
             
            }
        }
    }

    /// <summary>
    /// Releases a single captive, undoing the capture steps under the road transform.
    /// </summary>
    public void TuiTuiRemoveMonster(Monster monster)
    {


        Vector3 pos = monster.transform.position;

        monster.transform.SetParent(manager.controller.road, false);
        monster.transform.position = pos;
        monster.isActive = true;
        enemyList.Remove(monster);
    }

    public void DoBomb()
    {
        if (!isBomb)
        {
            isBomb = true;
            _audioManager.PlayEffect(StaticConfig.Audio_HitTarget);
            RaycastHit2D[] raycastHit2Ds = Physics2D.CircleCastAll(transform.position, colliderRadius, Vector2.up);
            int length = raycastHit2Ds.Length;
            for (int i = 0; i < length; i++)
            {
                GameObject hitObject = raycastHit2Ds[i].collider.gameObject;
                if (hitObject.CompareTag(Tags.Monster) || hitObject.CompareTag(Tags.HarmProp))
                {
                    BaseEntity monsterEntity = hitObject.gameObject.GetComponent<BaseEntity>();
                    if (monsterEntity == null)
                    {
                        monsterEntity = hitObject.transform.parent.GetComponent<BaseEntity>();
                    }
                    if (monsterEntity.enableHurt)
                    {
                        monsterEntity.DoHurt(damage, true);
                    }
                }
            }
        }
    }
    public override void GameRefresh(float dt)
    {
        base.GameRefresh(dt);
        if (isTrigger && curTuiTime > 0)
        {
            curTuiTime -= dt;

            int count = enemyList.Count;

            // Captives follow the bullet's displacement since the last step: if the bullet moved
            // from x 2.0 to 2.3, each captive shifts by 0.3.
            Vector3 offset = transform.position - lastPos;
            lastPos = transform.position;

            for (int i = 0; i < count; i++)
            {
                Monster monster = enemyList[i];
                Vector3 pos = monster.transform.position;
                monster.gameObject.transform.position = pos + offset;
            }

            // When the push time runs out the bullet explodes, releasing captives and dealing area
            // damage.
            if (curTuiTime <= 0)
            {
                OnBombTrigger();
                curTuiTime = 0;
            }
        }
    }

    public void EnemyListReset()
    {
        // Walks from the end so RemoveAt never shifts an entry not yet visited; the list is empty
        // afterwards.
        int i = enemyList.Count - 1;
        for (; i >= 0; i--)
        {
            var monster = enemyList[i];

            Vector3 pos = monster.transform.position;

            monster.transform.SetParent(manager.controller.road, false);
            monster.transform.position = pos;
            monster.isActive = true;
            enemyList.RemoveAt(i);
        }
    }

    /// <summary>
    /// Release must come before DoBomb, so captives are back on the road and active when they take
    /// the blast.
    /// </summary>
    public override void OnBombTrigger()
    {
        EnemyListReset();
        DoBomb();
        base.OnBombTrigger();
    }
}
