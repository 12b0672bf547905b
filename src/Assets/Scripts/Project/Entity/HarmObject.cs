/*
 * Obstacle that hurts the role on contact, takes damage itself and can show broken sprites as its
 * HP drops. HarmTriggerEnter handles each kind of collider. On role contact it damages the role,
 * or kills itself if the role is invincible. A border removes it only after the matching side flag
 * is set. A Transport damages the transport and kills the obstacle. DoHurt spawns PropBroken
 * debris at zero HP. DoDestory plays a sound, reports to the monster creator and destroys the
 * object.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class HarmObject : BaseEntity
{
    public bool enableBroken;

    protected string spriteName;

    public AudioClip deadMusicEffect;

    /// <summary>
    /// 被打飞后的偏移
    /// </summary>
    public Vector3 moveAway = new Vector3(15.19f, 6.2f, 0f);
        
    public override void Init()
    {
        base.Init();
        // Lets other code that checks enableHurt, such as the Transport branch, damage this
        // object.
        enableHurt = true;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        if (enableBroken)
        {
            // The sprite's name is the base for loading the "_b0" and "_b1" broken variants.
            render = transform.GetComponent<SpriteRenderer>();
            spriteName = render.sprite.name;
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        HarmTriggerEnter(other);
    }

    public override void OnBombTrigger()
    {
        base.OnBombTrigger();
        DoDestory();
    }

    /// <summary>
    /// Returns true when the collision was handled; virtual so subclasses can extend it.
    /// </summary>
    public virtual bool HarmTriggerEnter(Collider2D other)
    {
        bool isBreak = false;
        if (other.gameObject.CompareTag(Common.Tags.RoleBoddy))
        {
            RoleController role = other.gameObject.GetComponent<RoleController>();
            if (role == null)
            {
                role = other.transform.parent.GetComponent<RoleController>();
            }
            if (role.isInvincible)
            {
                // Twice the max HP kills it when curHp is at most Hp.
                DoHurt(Hp * 2);
            }
            else
            {
                role.DoHurt(damage);

                // Marks the obstacle as hit, so touching the Right border later destroys it.
                isColliderRight = true;
                if (autoDestory)
                {
                    OnBombTrigger();
                }
                else if (enableBlow)
                {
                    // Knockback: four half-second rotations, 2 s in all, while it moves to the
                    // world point moveAway over 2 s and shrinks to zero over 9 s.
                    Sequence seq = DOTween.Sequence();
                    seq.Append(transform.DORotate(new Vector3(0, 0, 180), 0.5f))
                            .Append(transform.DORotate(new Vector3(0, 0, 360), 0.5f))
                            .Append(transform.DORotate(new Vector3(0, 0, 180), 0.5f))
                            .Append(transform.DORotate(new Vector3(0, 0, 360), 0.5f));
                    seq.Insert(0, transform.DOMove(moveAway, 2f));
                    seq.Insert(0, transform.DOScale(Vector3.zero, 9));
                }

                isBreak = true;
            }
        }
        else if (other.gameObject.CompareTag(Common.Tags.Border))
        {
            if (other.gameObject.name.Equals("Right") && isColliderRight)
            {
                DoDestory();
                isBreak = true;
            }
            else if (other.gameObject.name.Equals("Left") && isColliderLeft)
            {
                DoDestory();
                isBreak = true;
            }
        }
        else if (other.CompareTag(Common.Tags.Transport))
        {//传送阵
            BaseEntity entity = other.gameObject.GetComponent<BaseEntity>();

            if (entity.enableHurt)
            {
                entity.DoHurt(damage);
            }
            // Hitting a transport always destroys the obstacle as well.
            DoHurt(Hp * 2);
            isBreak = true;
        }
        return isBreak;
    }

    public override void DoHurt(float damage, bool isShow = true)
    {
        base.DoHurt(damage, isShow);
        if (enableBroken)
        {
            // Example with Hp 90: at 60 or below it shows _b0, at 30 or below _b1, and at 0 or
            // below it spawns debris and is destroyed.
            if (curHp <= 0)
            {
                GameObject propBroken = GameManager.Instance().ProduceEntity(Common.EntityType.PropBroken);
                propBroken.transform.SetParent(GameObject.Find("BackGround/Road").transform, false);
                propBroken.transform.position = transform.position;
                DoDestory();
            }
            else if (curHp <= Hp / 3)
            {

                // Resources.Load returns null when no prefab has that name.
                GameObject com = Resources.Load("Prefabs/Sprites/" + spriteName + "_b1") as GameObject;
                render.sprite = com.GetComponent<SpriteRenderer>().sprite;
            }
            else if (curHp <= 2 * Hp / 3)
            {
                GameObject com = Resources.Load("Prefabs/Sprites/" + spriteName + "_b0") as GameObject;
                render.sprite = com.GetComponent<SpriteRenderer>().sprite;
            }
        }
        else
        {
            // Without breaking, zero HP spawns debris here but does not call DoDestory.
            if (curHp <= 0)
            {
                GameObject propBroken = GameManager.Instance().ProduceEntity(Common.EntityType.PropBroken);
                propBroken.transform.SetParent(GameObject.Find("BackGround/Road").transform, false);
                propBroken.transform.position = transform.position;
            }
        }
    }

    public void DoDestory()
    {
        if(deadMusicEffect!=null)
        {
            MonoSingleton<AudioManager>.Instance().PlayEffect(deadMusicEffect);
        }
        if (monstorCreator!=null)
        {
            // The second argument tells the creator whether the object died from losing HP.
            monstorCreator.MonsterDoDestory(false, curHp <= 0);
        }
        Destroy(transform.gameObject);

    }

}
