/*
 * Bullet variant that replaces the base per-frame movement with an accelerating one and repeats
 * the base trigger handling, adding a knockback option. GameRefresh waits out the inherited delay,
 * detaches the bullet from its parent, then grows the speed each frame and moves against it.
 * DoTrigger handles borders, the role for enemy bullets, monsters and harmful props for player
 * bullets, and bullets flagged as destroyable.
 */
using UnityEngine;

/// <summary>
/// 可加速的子弹
/// </summary>
public class AccelerateBullet : Bullet {

    /// <summary>
    /// 加速度
    /// </summary>
    public Vector3 acceleratedSpeed;

    public bool hasTuitui;
    public float KnockbackDistance = 5;

    public override void Init()
    {
        base.Init();
    }

    /// <summary>
    /// Counts bulletDelayTime down by dt but moves using Time.deltaTime, and never calls the base
    /// GameRefresh, so only the movement below applies to this bullet.
    /// </summary>
    public override void GameRefresh(float dt)
    {
        if (isActive)
        {
            //延遲時間
            if (bulletDelayTime > 0)
            {
                bulletDelayTime -= dt;
            }
            else
            {
                // Runs once, on the first frame after the delay: collisions are enabled and the
                // bullet leaves its parent while keeping its world position, so it stops following
                // the object that spawned it.
                if (hasDelayTime)
                {
                    isEnable = true;
                    hasDelayTime = false;
                    var pos = transform.position;
                    transform.SetParent(null, false);
                    transform.position = pos;
                }
                var tempPos = transform.position;
                // Speed grows linearly and the position moves opposite to it. Example: speed
                // (1,0,0), acceleratedSpeed (2,0,0) and deltaTime 0.5 give speed (2,0,0) and a
                // step of -1 on x. Z is set to 0 before the step is subtracted.
                speed += acceleratedSpeed * Time.deltaTime;
                transform.position = new Vector3(tempPos.x, tempPos.y, 0) - speed * Time.deltaTime;
            }
           
        }
    }

    /// <summary>
    /// Checks isEnable only, not isActive, and plays no sounds.
    /// </summary>
    public override void DoTrigger(Collider2D coll)
    {
        if (isEnable)
        {
            if (coll.gameObject.CompareTag(Common.Tags.Border))
            {
                if (isGroundCollider)
                    GroundCollider();
                Destroy(this.gameObject);
            }
            else if (this.isAnemy && coll.gameObject.CompareTag(Common.Tags.RoleBoddy))
            {
                var role = coll.gameObject.GetComponent<BaseEntity>();
                if (role == null)
                {
                    // The collider may sit on a child object, so the entity is looked up on the
                    // parent when the collider's own object has none.
                    role = coll.transform.parent.GetComponent<BaseEntity>();
                }
                role.DoHurt(this.damage, true);
                if (this.autoDestory)
                {
                    OnBombTrigger();
                }
            }
            else if (isAnemy == false && (coll.gameObject.CompareTag(Common.Tags.Monster) || coll.gameObject.CompareTag(Common.Tags.HarmProp)))
            {
                var monster = coll.gameObject.GetComponent<BaseEntity>();
                if (monster.enableHurt)
                {
                    // The struck target only gates the area hit; damage goes to whatever the
                    // circle cast reports, and the struck target itself is hurt only if the cast
                    // includes it.
                    if (isAreaAttack)
                    {
                        // Sweeps a circle of radius colliderRadius from the bullet's position
                        // along Vector3.up.
                        var hits = Physics2D.CircleCastAll(transform.position, colliderRadius, Vector3.up);
                        int hitCount = hits.Length;
                        for (int i = 0; i < hitCount; i++)
                        {
                            var obj = hits[i].collider.gameObject;
                            // With hasTuitui, a non-boss monster is pushed KnockbackDistance units
                            // along +x (5 by default, so x 10 becomes 15) and DoXuanYun(true) is
                            // called before the damage; bosses only take damage.
                            if (hasTuitui)
                            {
                                if (obj.CompareTag(Common.Tags.Monster))
                                {
                                    var mon = obj.gameObject.GetComponent<Monster>();
                                    if (mon == null)
                                    {
                                        mon = obj.transform.parent.GetComponent<Monster>();
                                    }
                                    if (mon.enableHurt)
                                    {
                                        if (!mon.isBoss)
                                        {
                                            var pos = mon.transform.position;
                                            pos.x += KnockbackDistance;
                                            mon.transform.position = pos;
                                            mon.DoXuanYun(true);
                                        }
                                        mon.DoHurt(this.damage, true);
                                    }
                                }
                                else if (obj.CompareTag(Common.Tags.HarmProp))
                                {
                                    var bomb = obj.gameObject.GetComponent<BaseEntity>();
                                    if (bomb == null)
                                    {
                                        bomb = obj.transform.parent.GetComponent<BaseEntity>();
                                    }
                                    if (bomb.enableHurt)
                                    {
                                        bomb.DoHurt(this.damage, true);
                                    }
                                }
                            }
                            else if (obj.CompareTag(Common.Tags.HarmProp) || obj.CompareTag(Common.Tags.Monster))
                            {
                                var entity = obj.gameObject.GetComponent<BaseEntity>();
                                if(entity==null)
                                {
                                    entity = obj.transform.parent.GetComponent<BaseEntity>();
                                }
                                if (entity.enableHurt)
                                {
                                    entity.DoHurt(this.damage, true);
                                }
                            }
                        }
                    }
                    // autoDestory bombs the bullet after a hit on any hurtable target; if the
                    // struck target's enableHurt is false, nothing happens and the bullet keeps
                    // flying.
                    if (this.autoDestory)
                    {
                        OnBombTrigger();
                    }
                }
            }
            else if (coll.gameObject.CompareTag(Common.Tags.Bullet))
            {
                // Any bullet with enabelBulletDestroyed is bombed outright, whichever side fired
                // it, and this bullet also bombs when autoDestory is set.
                var bullet = coll.gameObject.GetComponent<Bullet>();
                if (bullet.enabelBulletDestroyed)
                {
                    bullet.OnBombTrigger();
                    if (autoDestory)
                        OnBombTrigger();
                }
            }
        }
    }
}
