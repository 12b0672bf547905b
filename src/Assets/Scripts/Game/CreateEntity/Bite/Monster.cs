/*
 * Enemy behaviour built on BaseEntity. It reacts to trigger contacts with borders, the player body
 * and transports, runs the xuanyun timer that detaches the monster from its parent, plays
 * knock-away tweens and handles combo kills. Boss monsters also drive a head icon, report health
 * fractions through BossHpChange and glide their parent toward targetPos. On death a boss notifies
 * _controller, drops diamonds, clears idle bullets and destroys its parent. The player from the
 * last body contact is kept in controller, so a later death or exit can call NotificationExitCombo
 * with entityId. Init extends the base version after calling it, while GameRefresh skips base
 * movement as long as xuanyun time remains.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// desc:敌方角色_怪物
/// date:2016/8/29
/// </summary>
public class Monster : BaseEntity
{
    /// <summary>
    /// Current animation state; ChangeStatus pushes it to the animator's AniState integer, and the
    /// idle state behaviours reset it.
    /// </summary>
    [HideInInspector] public RoleStatus status;

    private Animator animator;

    [HideInInspector]
    public MainGameController _controller;

    public bool isBoss;
    /// <summary>
    /// Player controller from the last body contact, used to send NotificationExitCombo when this
    /// monster leaves.
    /// </summary>
    private RoleController controller;
    [HideInInspector]
    public AudioClip deadMusicEffect;
    [Header("眩晕动画")]
    public Animator xuanyunAnimator;

    public Image headIcon;

    public Sprite headIconSources;

    public GameObject comboIcon;

    private Transform _shadow;

    public Vector3 targetPos = Vector3.zero;

    private ComboEntity comboEntity;

    /// <summary>
    /// 闷压动画播放时间
    /// </summary>
    public float mengbiTime = 1;

    /// <summary>
    /// 当前连击剩余时间
    /// </summary>
    public float curComboDelay;

    /// <summary>
    /// Remaining xuanyun time; while it is positive, GameRefresh skips base movement.
    /// </summary>
    private float currentXuanYunTimeLeft;

    /// <summary>
    /// Parent saved on the first entry into xuanyun so it can be restored afterwards.
    /// </summary>
    private Transform parent;

    /// <summary>
    /// 触发码
    /// </summary>
    public bool isHurtTrigger;

    /// <summary>
    /// Destination for DoBlow; DoComboTrigger overwrites it with a point 5 units below the monster.
    /// </summary>
    public Vector3 moveAway = new Vector3(15.19f, 6.2f, 0);

    /// <summary>
    /// Same scaling as the base, but the base's private lastHp is left unchanged.
    /// </summary>
    public override void RefreshEntityBaseInfo()
    {
        Hp = Mathf.Floor(defaultHp + (manager.gameHardDegree - 1) * hpCoefficient);
        curHp = Hp;
        score = Mathf.Floor(Hp / 10f);
        damage = Mathf.Floor(defaultDamage + (manager.gameHardDegree - 1) * (defaultDamage / damageCoefficient));
    }

    public override void GameRefresh(float dt)
    {
        // When the timer drops below zero it is reset and the monster is reattached, and movement
        // resumes the next frame.
        if (currentXuanYunTimeLeft > 0)
        {
            currentXuanYunTimeLeft -= dt;
            if (currentXuanYunTimeLeft < 0)
            {
                currentXuanYunTimeLeft = 0;
                DoXuanYun(false);
            }
        }
        else
        {
            base.GameRefresh(dt);
        }

        // The combo icon hides once its countdown ends.
        if (curComboDelay > 0)
        {
            curComboDelay -= dt;
            if (curComboDelay <= 0)
            {
                comboIcon.SetActive(false);
            }
        }

        // Each frame a boss's parent covers dt × 3 of the remaining distance to targetPos, slowing
        // as it nears; a zero targetPos turns this off.
        if (!targetPos.Equals(Vector3.zero) && isBoss)
        {
            transform.parent.position = Vector3.Lerp(transform.parent.position, targetPos, dt * 3);
        }
    }

    public void DoXuanYun(bool isXuanYun)
    {
        if (isXuanYun)
        {
            if (xuanyunAnimator != null)
            {
                xuanyunAnimator.gameObject.SetActive(true);
                xuanyunAnimator.enabled = true;
                xuanyunAnimator.Play(0);
            }
            // A repeated call only restarts the timer; detaching again would overwrite the saved
            // parent with the null parent it already has.
            if (currentXuanYunTimeLeft > 0)
            {
                currentXuanYunTimeLeft = mengbiTime;
            }
            else
            {
                currentXuanYunTimeLeft = mengbiTime;

                // SetParent with worldPositionStays false keeps local values, so the world
                // position is saved and reassigned to keep the monster in place.
                parent = this.transform.parent;
                Vector3 temp = transform.position;
                transform.SetParent(null, false);
                transform.position = temp;
            }

        }
        else
        {
            if (xuanyunAnimator != null)
            {
                xuanyunAnimator.gameObject.SetActive(false);
                xuanyunAnimator.enabled = false;
            }

            // Reattaches to the saved parent, again keeping the world position.
            Vector3 temp = transform.position;
            transform.SetParent(parent, false);
            transform.position = temp;

        }
    }

    public void ChangeStatus(RoleStatus newStatus)
    {
        // The animator is written only on a change, with the enum value sent as AniState.
        if (status != newStatus)
        {
            status = newStatus;
            animator.SetInteger("AniState", (int)status);
        }
    }

    public override void DoHurtEffect()
    {
        base.DoHurtEffect();
        // Sends the boss health fraction, e.g. curHp 30 of Hp 120 gives 0.25; nothing is sent once
        // isAlive is false.
        if (isBoss && isAlive == true)
        {
            float percent = curHp / Hp;
            EventDispatcher.FireEventHandler(EventMessageType.BossHpChange, (new FloatEventParameters(percent)));
        }
    }

    IEnumerator DelayPlay()
    {
        yield return new WaitForSeconds(2f);
    }

    public override void DoDead()
    {
        // The base call clears isAlive and schedules destruction; the rest of this method still
        // runs this frame.
        base.DoDead();

        // Boss death path, taken when _controller is set: it hides the head icon, drops diamonds
        // for Hp, reports the position through BossDead, shakes the camera, tells the creator and
        // drops score coins for Hp / 10. References are cleared so a later call skips this block.
        if (this._controller != null)
        {
            headIcon.gameObject.SetActive(false);

            DoGetDiamond(Hp);

            this._controller.BossDead(this.transform.position);

            ShakeCamera.shakeCamera();

            this._controller = null;
            monstorCreator.MonsterDoDestory(true);
            monstorCreator = null;
            DoGetScore(Hp / 10);
            Resources.UnloadUnusedAssets();
        }

        if (destoryEffect != null)
        {
            GameObject obj = GameObject.Instantiate(destoryEffect);
            obj.transform.SetParent(null, false);
            obj.transform.position = transform.position;
        }

        if (deadMusicEffect != null)
        {
            AudioManager.Instance().PlayEffect(deadMusicEffect);
        }

        // A non-boss reports to its creator, passing whether health reached zero, and leaves the
        // player's combo list.
        if (!isBoss)
        {
            if (monstorCreator)
            {
                monstorCreator.MonsterDoDestory(false, curHp<=0);
                monstorCreator = null;
            }
            if (controller != null)
            {
                controller.NotificationExitCombo(entityId);
            }
        }
        else
        {
            if (controller != null)
            {
                controller.NotificationExitCombo(entityId);
            }

            // A boss also destroys the bullets of its current attack whose isEnable is false,
            // shrinks bossRoot to zero scale and destroys its parent, which takes this monster
            // with it.
            BossSkillController bossController = this.transform.GetComponent<BossSkillController>();
            List<Bullet> bullets = bossController.CurrentAttack.bullets;
            for (int i = 0; i < bullets.Count; i++)
            {
                if (bullets[i] != null)
                {
                    if (!bullets[i].isEnable)
                    {
                        GameObject.Destroy(bullets[i].gameObject);
                    }
                }
            }
            GameManager.Instance().controller.GetMainGame().bossRoot.transform.localScale = Vector3.zero;
            Destroy(transform.parent.gameObject);
        }
        
    }

    IEnumerator GameOver()
    {
        yield return new WaitForSeconds(1f);
        EventDispatcher.FireEventHandler(EventMessageType.GameResult, null);
    }

    public void Escape()
    {
        // Flies to 5 units above targetPos over 0.6 s; BossDelayDead waits the same 0.6 s before
        // leaving the combo and destroying the object.
        Vector3 moveAway = targetPos;
        moveAway.y += 5f;
        this.transform.DOMove(moveAway, 0.6f);
        StartCoroutine("BossDelayDead");
    }

    IEnumerator BossDelayDead()
    {
        yield return new WaitForSeconds(0.6f);
        if (controller != null)
        {
            controller.NotificationExitCombo(entityId);
        }
        Destroy(gameObject);

    }

    public override void Init()
    {
        // Base Init runs first because it sets manager, which is used below.
        base.Init();
        this.animator = GetComponent<Animator>();
        if (xuanyunAnimator != null)
        {
            xuanyunAnimator.enabled = false;
            xuanyunAnimator.gameObject.SetActive(false);
        }

        if (isBoss)
        {
            if (manager.controller != null)
            {
                this.headIcon = manager.controller.GetBossHeadIcon();
            }

            if (headIcon != null)
            {
                headIcon.gameObject.SetActive(true);
                headIcon.sprite = headIconSources;
                // Doubling goldConvertNum halves the score DoHurt drops on a kill: Hp 200 drops
                // coins worth 10 instead of 20.
                goldConvertNum *= 2;
            }
        }


        _shadow = transform.Find("shadow");
        if (_shadow != null)
        {
            _shadow.gameObject.SetActive(true);
        }

        // The Combo child is optional; its trigger flag and isHurtTrigger are reset so a reused
        // monster reacts to contacts again.
        if (transform.Find("Combo") != null)
        {
            comboEntity = transform.Find("Combo").GetComponent<ComboEntity>();
        }
        //看看是否存在combo节点
        if (comboEntity != null)
        {
            comboEntity.isTrigger = false;
        }
        isHurtTrigger = false;
    }

    /// <summary>
    /// Repeats the boss head-icon setup from Init, doubling goldConvertNum again on each run.
    /// </summary>
    public void InitBoss()
    {
        if (manager.controller != null)
        {
            this.headIcon = manager.controller.GetBossHeadIcon();
        }

        if (headIcon != null)
        {
            headIcon.gameObject.SetActive(true);
            headIcon.sprite = headIconSources;
            goldConvertNum *= 2;
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();

    }

    /// <summary>
    /// All trigger handling goes through the virtual OnTriggerLaunch, which subclasses may
    /// override.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        OnTriggerLaunch(other);
    }

    public virtual void OnTriggerLaunch(Collider2D other)
    {

        // A border named Left or Right triggers only if isColliderLeft or isColliderRight allows
        // it; any other border always triggers. A non-boss leaves through its creator and the
        // combo list before being destroyed, while a boss destroys its parent.
        if (other.gameObject.CompareTag(Tags.Border))
        {
            bool isTrigger = false;

            if (other.gameObject.name.Equals("Left"))
            {
                isTrigger = isColliderLeft;
            }
            else if (other.gameObject.name.Equals("Right"))
            {
                isTrigger = isColliderRight;
            }
            else
            {
                isTrigger = true;
            }
            if (isTrigger)
            {
                if (isBoss == false)
                {
                    if (monstorCreator != null)
                    {
                        monstorCreator.MonsterDoDestory(false);
                        monstorCreator = null;
                    }
                    if (controller != null)
                    {
                        controller.NotificationExitCombo(entityId);
                    }
                    Destroy(gameObject);
                }
                else
                {
                    //boss 死亡
                    Destroy(transform.parent.gameObject);
                }
            }
        }
        else if (other.CompareTag(Tags.RoleBoddy))
        {
            // isHurtTrigger limits damage to the player to one contact. The RoleController is
            // looked up on the collider's object, then on its parent.
            if (!isHurtTrigger)
            {
                RoleController controller = other.gameObject.GetComponent<RoleController>();
                if (controller == null)
                {
                    controller = other.transform.parent.GetComponent<RoleController>();
                }
                this.controller = controller;
                // An invincible player kills the monster: Hp × 2 minus the random 5 still exceeds
                // Hp when Hp is at least 5, so curHp clamps to 0. This branch does not set
                // isHurtTrigger.
                if (controller.isInvincible == true)
                {
                    this.DoHurt(this.Hp * 2);
                }
                else
                {
                    // When ComboingInRoleList returns true nothing more happens here; otherwise
                    // the player takes damage, and a grounded player also triggers DoBlow.
                    if (controller.ComboingInRoleList(entityId, damage))
                    {

                    }
                    else
                    {
                        controller.DoHurt(damage);

                        if (controller.isInGround())
                        {
                            this.DoBlow(controller);
                        }
                    }
                    isColliderRight = true;
                    isHurtTrigger = true;
                }
            }
        }
        else if (other.CompareTag(Tags.Transport))
        {
            // Hitting a transport hurts it if its enableHurt allows, then kills this monster the
            // same way an invincible player does.
            BaseEntity temp = other.gameObject.GetComponent<BaseEntity>();
            if (temp.enableHurt)
            {
                temp.DoHurt(damage);
            }
            this.DoHurt(this.Hp * 2);
        }


    }

    public override void DoBlow(RoleController role)
    {
        // The four half-second rotations take 2 s in total. The move to moveAway (2 s) and the
        // shrink to zero (9 s) are inserted at time 0, so all play together.
        if (enableBlow)
        {
            if (!role.isAvoidence)
            {
                //渐隐+旋转
                Sequence rotateBlow = DOTween.Sequence();
                rotateBlow.
                    Append(transform.DORotate(new Vector3(0, 0, 180), 0.5f)).
                    Append(transform.DORotate(new Vector3(0, 0, 360), 0.5f)).
                    Append(transform.DORotate(new Vector3(0, 0, 180), 0.5f)).
                    Append(transform.DORotate(new Vector3(0, 0, 360), 0.5f));
                rotateBlow.Insert(0, transform.DOMove(moveAway, 2f));
                rotateBlow.Insert(0, transform.DOScale(Vector3.zero, 9f));
                role.ColliderEffect();

            }
        }
    }



    public override void DoHurt(float damage, bool isShow = true)
    {
        base.DoHurt(damage, isShow);
    }

    public override void DoComboTrigger(int ComboNum, float damageNum)
    {
        // Removed from the run player's combo list and marked as hit, so later body contacts are
        // ignored.
        manager.controller.runPlayer.DeleteComboObject(entityId);

        isHurtTrigger = true;

        if (_shadow != null)
        {
            _shadow.gameObject.SetActive(false);
        }

        if (comboIcon != null)
        {
            curComboDelay = 0;
            comboIcon.SetActive(false);
        }

        // The base clears isAlive and applies the combo score bonus before the lethal check.
        base.DoComboTrigger(ComboNum, damageNum);
        float tempHp = curHp - damageNum;
        // Counted on every combo trigger, lethal or not.
        manager.treadMonsterCount++;
        // The hit is lethal when curHp minus damageNum is zero or less. The monster then spins,
        // sinks 5 units over 1.4 s and shrinks over 5 s, and is raised 5 units when the sequence
        // completes; score coins drop and the creator is told with a kill flag. Otherwise the hit
        // goes through DoHurt with its random spread.
        if (tempHp <= 0)
        {

            Sequence rotateBlow = DOTween.Sequence();
            rotateBlow.
                Append(transform.DORotate(new Vector3(0, 0, 180), 0.5f)).
                Append(transform.DORotate(new Vector3(0, 0, 360), 0.5f)).
                Append(transform.DORotate(new Vector3(0, 0, 180), 0.5f)).
                Append(transform.DORotate(new Vector3(0, 0, 360), 0.5f));
            moveAway = new Vector3(transform.position.x, transform.position.y - 5, 0);

            rotateBlow.Insert(0, transform.DOMove(moveAway, 1.4f));
            rotateBlow.Insert(0, transform.DOScale(Vector3.zero, 5f));
            rotateBlow.OnComplete(delegate () //动画完成后的回调
            {
                transform.position = new Vector3(transform.position.x, transform.position.y + 5, 0);

            });
            DoGetScore(score);
            if (monstorCreator != null)
            {
                monstorCreator.MonsterDoDestory(false, true);
            }
        }
        else
        {
            this.DoHurt(damageNum);
        }



    }

    /// <summary>
    /// 怪物动画暂停
    /// </summary>
    public void MonsterPause()
    {
        // Pausing disables the animator; MonsterContinue re-enables it.
        if (animator != null)
        {
            animator.enabled = false;
        }
    }

    /// <summary>
    /// 怪物动画继续
    /// </summary>
    public void MonsterContinue()
    {
        if (animator != null)
        {
            animator.enabled = true;
        }
    }
}
