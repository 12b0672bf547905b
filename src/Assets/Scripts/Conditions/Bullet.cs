/*
 * Base bullet entity. OnEnter arms it, and GameRefresh holds it for bulletDelayTime before
 * enabling collisions and handing movement to the base entity. OnTriggerEnter2D forwards every
 * trigger contact to the overridable DoTrigger. Enemy bullets (isAnemy) damage the role and react
 * to transport objects. Player bullets damage monsters and harmful props, singly or through a
 * circle cast, and wear down enemy bullets marked as destroyable. autoDestory makes the bullet
 * call OnBombTrigger after a hit.
 */
using UnityEngine;

/// <summary>
/// 子弹类
/// </summary>
public class Bullet : BaseEntity
{
    /// <summary>
    /// 延迟时间
    /// </summary>
    public float bulletDelayTime;

    public Common.BulletType buttleType;

    public bool isGroundCollider;
    protected bool hasDelayTime;

    [HideInInspector]
    public Common.GunType type;

    public bool isAreaAttack;
    public float colliderRadius;

    protected AudioManager _audioManager;
    public bool isAnemy = true;

    public bool isEnable;

    [Header("子弹是否可以被子弹击毁")]
    public bool enabelBulletDestroyed;

    public bool bulletInit;

    public bool isInvincible;

    /// <summary>
    /// Sets isActive only on the first call; later OnEnter calls leave isActive as it is.
    /// </summary>
    public void BulletInit()
    {
        if(!bulletInit)
        {
            isActive = true;
            bulletInit = true;
        }
    }

    /// <summary>
    /// Resets current hit points to full; OnEnter calls it only for bullets that other bullets can
    /// wear down.
    /// </summary>
    public virtual void RefreshEntityBaseInfo()
    {
        curHp = Hp;
    }

    public override void OnEnter()
    {
        // Invincible bullets take their damage from the current role's uniqueSkillAtk, replacing
        // whatever damage held, on every OnEnter.
        if(isInvincible)
        {
            damage = UserManager.instance.GetRoleInfo(manager.roleType).uniqueSkillAtk;
        }
        BulletInit();
        // A positive delay keeps collisions disabled until GameRefresh has counted the delay down.
        hasDelayTime = bulletDelayTime > 0;
        isEnable = !hasDelayTime;
        _audioManager = AudioManager.Instance();
        // entityId doubles as the sorting order, so bullets with higher ids draw on top.
        GetComponent<SpriteRenderer>().sortingOrder = entityId;
        if(this.enabelBulletDestroyed)
        {
            RefreshEntityBaseInfo();
        }
    }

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
                //延遲時間滿足後授予碰撞條件
                if (hasDelayTime)
                {
                    isEnable = true;
                    hasDelayTime = false;

                    // Detaching keeps the world position, so a bullet spawned under a moving
                    // parent stops following it once it is live.
                    var pos = transform.position;
                    transform.SetParent(null, false);
                    transform.position = pos;
                }
                base.GameRefresh(dt);
            }
        }
    }

    public virtual void GroundCollider()
    {
        
    }

    public virtual void DoTrigger(Collider2D coll)
    {
        // Both flags are required, so inactive or still-delayed bullets pass through everything.
        if (isEnable && isActive)
        {
            if (coll.gameObject.CompareTag(Common.Tags.Border))
            {
                // Border contact always destroys the bullet. GroundCollider is called first when
                // isGroundCollider is set; it does nothing here, and subclasses may override it.
                if (isGroundCollider)
                    GroundCollider();
                Destroy(this.gameObject);
            }
            else if (isAnemy)
            {
                if (coll.gameObject.CompareTag(Common.Tags.RoleBoddy))
                {
                    var role = coll.gameObject.GetComponent<BaseEntity>();
                    if (role == null)
                    {
                        // Colliders on child objects resolve to the entity on their parent.
                        role = coll.transform.parent.GetComponent<BaseEntity>();
                    }
                    role.DoHurt(this.damage, true);
                    _audioManager.playShootAtRole();
                    if (this.autoDestory)
                    {
                        OnBombTrigger();
                    }
                }
                else if(coll.gameObject.CompareTag(Common.Tags.Transport))
                {
                    // Contact with a hurtable transport object damages this bullet by its own
                    // damage value, not the transport; when autoDestory is set, the bullet bombs
                    // either way.
                    var bomb = coll.gameObject.GetComponent<BaseEntity>();
                    if (bomb.enableHurt)
                    {
                        this.DoHurt(this.damage);
                        _audioManager.PlayShootAtHarmObject();
                    }
                    if (this.autoDestory)
                    {
                        OnBombTrigger();
                    }
                }
            }
            else
            {
                if (isAnemy == false&&(coll.gameObject.CompareTag(Common.Tags.Monster) || coll.gameObject.CompareTag(Common.Tags.HarmProp)))
                {
                    var monster = coll.gameObject.GetComponent<BaseEntity>();
                    if (monster.enableHurt)
                    {
                        // Area bullets hurt every monster or harmful prop that the circle cast
                        // along Vector3.up reports, with no sound. Otherwise only the struck
                        // target is hurt, and a boss or prop sound plays depending on whether the
                        // target is a Monster.
                        if (isAreaAttack)
                        {
                            var hits = Physics2D.CircleCastAll(transform.position, colliderRadius,Vector3.up);
                            int hitCount = hits.Length;
                            for (int i = 0; i < hitCount; i++)
                            {
                                var obj = hits[i].collider.gameObject;
                                if (obj.CompareTag(Common.Tags.Monster) || obj.CompareTag(Common.Tags.HarmProp))
                                {
                                    var entity = obj.gameObject.GetComponent<BaseEntity>();
                                    if (entity == null)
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
                        else if (monster.enableHurt)
                        {
                            monster.DoHurt(this.damage);
                            if (monster is Monster)
                            {
                                _audioManager.playShootAtBoss();
                            }
                            else
                            {
                                _audioManager.PlayShootAtHarmObject();
                            }
                        }
                        if (this.autoDestory)
                        {
                            OnBombTrigger();
                        }
                    }
                }else if(coll.gameObject.CompareTag(Common.Tags.Bullet))
                {
                    var bullet = coll.gameObject.GetComponent<Bullet>();
                    // Only enemy bullets are affected; hits on player bullets are ignored and do
                    // not bomb this one. Example: a destroyable enemy bullet with Hp 30 survives
                    // two hits of damage 10 and bombs on the third.
                    if(bullet.isAnemy)
                    {
                        if (bullet.enabelBulletDestroyed)
                        {
                            bullet.curHp -= this.damage;
                            if (bullet.curHp <= 0)
                            {
                                bullet.OnBombTrigger();
                            }
                        }
                        if (autoDestory)
                            OnBombTrigger();
                    }
                }
            }
        }
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        DoTrigger(coll);
    }
}
