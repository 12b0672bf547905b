/*
 * Drives the player character: it loads its stats from UserManager, turns taps into ground, air
 * and combo jumps, and handles hurt, death, revival and a timed invincibility mode. Init caches
 * child and UI objects and sets _currentGun, which OnEnter needs before it equips the role's own
 * weapon and loads HP, lives and damage. Each frame GameRefresh updates the HP status and, only
 * while the game is on, RefreshCombo counts down delayed combo hits. Combo targets enter
 * comboObjectList through NotificationEnterCombo and DoJump hits them. Delayed damage moves
 * through staging, timer and removal dictionaries, so the timing loop never adds or removes keys
 * in the collections it walks.
 */
using UnityEngine;
using Common;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System;
using UnityEngine.Analytics;

public class RoleController : BaseEntity
{
    [HideInInspector]
    public RoleStatus playerStatus;//角色状态

    [HideInInspector]
    public Animator animator;

    private float groundHeight;
    private bool isFly;
    private Transform attackObj;

    /// <summary>
    /// Air jumps used since the last landing or ground/combo jump. DoJump allows another air jump
    /// only while this is below curMaxJumpCount.
    /// </summary>
    public int jumpCount = 0;//角色跳跃

    [HideInInspector]
    public MainGame mainGame;
    [HideInInspector]
    public Image selfHpImage;
    [HideInInspector]
    public Image magnetImage;
    [HideInInspector]
    public Image invincibleImage;
    [HideInInspector]
    public Text lifeNumText;//角色血量提示
    [HideInInspector]
    public Rigidbody2D rigid;

    /// <summary>
    /// Read by DoJump: an air jump also needs normalizedTime above 0. It is not assigned in this
    /// class.
    /// </summary>
    public AnimatorStateInfo stateInfo;

    private RoleMagnet _magnetEffect;
    /// <summary>
    /// Set only by a landing that passes CheckGround. It is cleared by a jump from the ground and
    /// by OnCollisionExit2D.
    /// </summary>
    private bool _isInGround;
    private Animator _attackFire;
    private RoleInvincible _roleInvincible;

    /// <summary>
    /// Set by SetInvincibleStatus. While it is true, DoHurt ignores hits with isShow true, and
    /// DoJump does nothing unless manager.isFromMap is set.
    /// </summary>
    [HideInInspector]
    public bool isInvincible;

    /// <summary>
    /// 复活之后无敌状态
    /// </summary>
    [HideInInspector]
    public bool isAvoidence;
    /// <summary>
    /// 避免时间
    /// </summary>
    private float avoidenceTime;

    /// <summary>
    /// 落地跳跃力度
    /// </summary>
    public Vector2 roleJumpSpeed;
    /// <summary>
    /// 空中跳跃力度
    /// </summary>
    public Vector2 roleJump2Speed;

    public float jumpSpeedForce = 3f;
    public float jumpSpeed2Force = 3f;
    public float reduceHp = 0.5f;
    public float attackOffset = 1f;

    /// <summary>
    /// 飞行状态power值
    /// </summary>
    public float flyGravityScale = 1f;

    /// <summary>
    /// Init sets this to info.jump - 1. For example, a role with jump 2 gets 1 air jump after each
    /// landing.
    /// </summary>
    public int curMaxJumpCount = 1;

    /// <summary>
    /// ChangeWeapons indexes this list by (int)GunType, so its order must follow the GunType
    /// values. Entry 0 is the gun Init equips first.
    /// </summary>
    public List<Gun> gunList;
    private Gun _currentGun;

    [HideInInspector]
    public int userWudiCount;

    /// <summary>
    /// Entities currently within combo reach, keyed by id. While it is not empty, DoJump allows a
    /// full jump even in the air and hits each entry.
    /// </summary>
    public Dictionary<int, BaseEntity> comboObjectList = new Dictionary<int, BaseEntity>();

    private BoxCollider2D _bodyTrigger;
    private BoxCollider2D _selfCollider;
    /// <summary>
    /// Full body-trigger height, captured once in Init. SetBodySizeForJump halves this stored
    /// value, so repeated calls do not keep shrinking the collider.
    /// </summary>
    private float bodyJumpScaleY;
    public DoHurt dohurtEffect;

    /// <summary>
    /// Length of the short avoidance after a hit that does not cost a life.
    /// </summary>
    public float doHurtAvoidenceTime = 0.5f;
    public Transform firePos;

    public ParticleSystem recoverEffect;

    private AudioManager _audioManager;

    public Animator hitEffect;

    /// <summary>
    /// When this list has entries, its particles replace the hitEffect animator in ColliderEffect.
    /// </summary>
    public List<ParticleSystem> hitSystemList;

    /// <summary>
    /// Seconds left per entity id before its queued combo damage lands.
    /// </summary>
    private Dictionary<int, float> comboDelayDic = new Dictionary<int, float>();
    /// <summary>
    /// Same keys as comboDelayDic. RefreshCombo walks these keys so that writing comboDelayDic's
    /// values does not invalidate the enumerator.
    /// </summary>
    private Dictionary<int, float> comboDelayDicMapping = new Dictionary<int, float>();
    /// <summary>
    /// Staging area for AddComboObject. RefreshCombo moves these entries into the timer
    /// dictionaries at the start of its next call.
    /// </summary>
    private Dictionary<int, float> comboDelayDicAdd = new Dictionary<int, float>();
    /// <summary>
    /// Ids to purge at the end of RefreshCombo. Only the key matters. DoJump also skips combo
    /// entities listed here.
    /// </summary>
    private Dictionary<int, int> comboDelayDicRemove = new Dictionary<int, int>();
    /// <summary>
    /// Damage per queued id. ComboingInRoleList overwrites it, and RefreshCombo applies it when the
    /// timer expires.
    /// </summary>
    private Dictionary<int, float> damageNumDic = new Dictionary<int, float>();

    [HideInInspector]
    public int comboCount = 0;
    [HideInInspector]
    public TempRole tempRole;

    public ParticleSystem combEffect;
    public List<ParticleSystem> reboundTrigger;
    /// <summary>
    /// Damage per combo hit, loaded from info.tap and passed to each entity's DoComboTrigger.
    /// </summary>
    public float comboDamage = 0;

    public AudioClip roleHurtMusicEffect;
    public AudioClip roleDeadMusicEffect;
    public AudioClip roleDoComboMusicEffect;
    public AudioClip roleUniqueMusicEffect;

    /// <summary>
    /// 角色连击特效动画
    /// </summary>
    private Animator comboEffectAnimator;
    private Text comboEffectText;
    private Animator comboShowViewAnimator;
    public RoleType roleType;

    public GameObject CurrentWudiBullet;

    [HideInInspector]
    public Transform shadow;
    /// <summary>
    /// 是否更换枪
    /// </summary>
    [HideInInspector]
    public bool isChangeGun = false;
    /// <summary>
    /// 双倍金币时间
    /// </summary>
    private float curDoubleTime;   
    /// <summary>
    /// Starting length of the double-gold timer, used as the denominator of the fill ratio.
    /// </summary>
    private float totalDoubleTime;

    /// <summary>
    /// With the default false, the role is pinned at a fixed height and its body is made kinematic,
    /// so physics stops moving it. With true, the body returns to physics at its current position.
    /// </summary>
    public void DoArouseRole(bool isArouse = false)
    {
        if (isArouse)
        {
            rigid.isKinematic = false;
        }
        else
        {
            Vector3 pos = transform.position;
            pos.y = 7.12f;
            transform.position = pos;
            rigid.isKinematic = true;
        }
    }
    public bool IsBaseGun
    {
        get
        {
            return _currentGun.gun == GunType.BaseGun;
        }
    }

    /// <summary>
    /// True while the equipped gun still has use time left. Like IsBaseGun, it needs Init to have
    /// set _currentGun.
    /// </summary>
    public bool CanUseGun
    {
        get
        {
            return _currentGun.CurTotalUseTime > 0;
        }
    }

    private Vector2 initPos;

    public float speedInMap;

    /// <summary>
    /// Duplicate ids are ignored, so the first entity reported for an id stays until it exits or
    /// the list is cleared.
    /// </summary>
    public void NotificationEnterCombo(int id, BaseEntity entity)
    {
        if (!comboObjectList.ContainsKey(id))
        {
            comboObjectList.Add(id, entity);
        }
    }

    public void NotificationExitCombo(int id)
    {
        if (comboObjectList.ContainsKey(id))
        {
            comboObjectList.Remove(id);
        }
    }

    /// <summary>
    /// Records a new best before clearing. For example, comboCount 5 with maxComboCount 3 stores 5.
    /// With isNumReset false the count is kept, which DoJump uses to pick its UI state afterwards.
    /// The entity list is emptied in both cases.
    /// </summary>
    public void ComboReset(bool isNumReset = true)
    {
        if(comboCount >= 1 && comboCount > manager.maxComboCount)
        {
            manager.maxComboCount = comboCount;
        }
        if (isNumReset)
        {
            comboCount = 0;
        }
        comboObjectList.Clear();
    }

    public void DoCombEffect()
    {
        combEffect.Play();
    }

    [HideInInspector]
    public int roleLv = 0;
    /// <summary>
    /// 用收集的枪复活角色
    /// </summary>
    public void AriseRoleDamage(GunType type)
    {
        ChangeWeapons(type, 0);
    }

    public void StartDoubleGoldEffect(float time)
    {
        totalDoubleTime = time;
        curDoubleTime = time;
        // Stopping the named coroutine first means a second pickup restarts the timer instead of
        // running two countdowns.
        StopCoroutine("DoubleGoldEffect");
        StartCoroutine("DoubleGoldEffect");
    }

    /// <summary>
    /// Time is subtracted only while the game is on, so pauses freeze the timer. For example, with
    /// 10 s total, 5 s of play leaves a fill of 0.5. At zero, GoldIcon.goldRadio goes back to 1.
    /// </summary>
    IEnumerator DoubleGoldEffect()
    {
        while (curDoubleTime > 0)
        {
            if (manager.IsGameOn)
            {
                curDoubleTime -= Time.deltaTime;
                magnetImage.fillAmount = curDoubleTime / totalDoubleTime;
                if (curDoubleTime <= 0)
                {
                    GoldIcon.goldRadio = 1;
                    StopCoroutine("DoubleGoldEffect");
                }
            }
            yield return null;
        }
    }

    public override void ColliderEffect(bool needEffect = true)
    {
        // During avoidance there is no hit effect at all, and the base effect is also skipped.
        if (isAvoidence)
        {
            return;
        }
        base.ColliderEffect(needEffect);
        if (needEffect)
        {
            int count = hitSystemList.Count;
            if (count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    hitSystemList[i].Play();
                }
            }
            else
            {
                hitEffect.SetBool("isFire", true);
            }
        }
    }

    public void RoleDoCombo()
    {
        if (roleDoComboMusicEffect != null)
        {
            _audioManager.PlayEffect(roleDoComboMusicEffect);
        }
        comboCount++;
    }

    /// <summary>
    /// 获得连击数
    /// </summary>
    public int GetComboCount()
    {
        return Mathf.Clamp(comboCount - 2, 0, comboCount);
    }

    public void SetBodySizeForJump(bool isJumping)
    {
        // Only the height changes. It is either the stored full height or half of it, and the
        // width is kept.
        _bodyTrigger.size = new Vector2(_bodyTrigger.size.x, isJumping ? bodyJumpScaleY / 2 : bodyJumpScaleY);
    }

    public override void DoHurtEffect()
    {
        base.DoHurtEffect();
        if (isAlive)
        {
            // Broadcasts the share of HP left, for example 30 of 100 gives 0.3. This is skipped
            // once the role is dead.
            float hpRatio = curHp / Hp;
            EventDispatcher.FireEventHandler(EventMessageType.PlayerHpChange, new FloatEventParameters(hpRatio));
        }

    }

    /// <summary>
    /// Only updates the damage of an id that is already queued and returns whether it was. Unknown
    /// ids are not added.
    /// </summary>
    public bool ComboingInRoleList(int id, float damage = 0)
    {
        bool isComboing = false;
        if (damageNumDic.ContainsKey(id))
        {
            damageNumDic[id] = damage;
            isComboing = true;
        }
        return isComboing;
    }

    /// <summary>
    /// Runs in four steps: merge staged adds, tick every timer by dt, apply damage for each expired
    /// entry, then purge the ids marked for removal. For example, a 0.3 s delay with dt 0.1 lands
    /// on the third call. A lethal hit stops the loop and clears every queue afterwards. Any
    /// exception in the timing loop is caught and dropped, and the purge still runs.
    /// </summary>
    public void RefreshCombo(float dt)
    {
        bool isLethal = false;
        if (comboDelayDicAdd.Count > 0)
        {
            foreach (int i in comboDelayDicAdd.Keys)
            {
                comboDelayDic.Add(i, comboDelayDicAdd[i]);
                comboDelayDicMapping.Add(i, comboDelayDicAdd[i]);
            }
            comboDelayDicAdd.Clear();
        }
        try
        {
            if (comboDelayDic.Count > 0)
            {
                foreach (int i in comboDelayDicMapping.Keys)
                {
                    comboDelayDic[i] -= dt;
                    if (comboDelayDic[i] <= 0)
                    {                        
                        float comboDamage = damageNumDic[i];
                        // For example, curHp 20 and a pending 25 is lethal, so that hit is applied
                        // and no later entry is processed this call.
                        if ((curHp - comboDamage) <= 0)
                        {
                            isLethal = true;
                            DoHurt(comboDamage);
                            break;
                        }
                        else
                        {
                            // An expired entry already marked for removal is skipped, so its
                            // damage is applied only once before the purge.
                            if (!comboDelayDicRemove.ContainsKey(i))
                            {                                
                                DeleteComboObject(i);
                                DoHurt(comboDamage);
                            }
                        }                        
                    }
                }
            }
        }
        catch
        {

        }
        if (isLethal)
        {
            DelayComboReset();
        }
        // Keys are removed only after the loop finishes, because the loop enumerates
        // comboDelayDicMapping.
        if (comboDelayDicRemove.Count > 0)
        {
            foreach (int i in comboDelayDicRemove.Keys)
            {                
                comboDelayDic.Remove(i);
                comboDelayDicMapping.Remove(i);
                damageNumDic.Remove(i);
                NotificationExitCombo(i);
            }
            comboDelayDicRemove.Clear();
        }
        
    }

    /// <summary>
    /// 重置连击Key
    /// </summary>
    public void DelayComboReset()
    {
        comboDelayDic.Clear();
        comboDelayDicAdd.Clear();
        damageNumDic.Clear();
        comboDelayDicRemove.Clear();
        comboDelayDicMapping.Clear();
    }

    /// <summary>
    /// While an id is staged, its first delay and damage win. The damage goes straight into
    /// damageNumDic, but the delay waits for the next RefreshCombo.
    /// </summary>
    public void AddComboObject(int entityId, float delay, float damage)
    {
        if (!comboDelayDicAdd.ContainsKey(entityId))
        {
            comboDelayDicAdd.Add(entityId, delay);
            damageNumDic.Add(entityId, damage);
        }
    }

    /// <summary>
    /// Only marks the id. The actual removal, and the exit from comboObjectList, happens at the end
    /// of RefreshCombo.
    /// </summary>
    public void DeleteComboObject(int entityId)
    {
        if (!comboDelayDicRemove.ContainsKey(entityId))
        {
            comboDelayDicRemove.Add(entityId, entityId);
        }
        else if (comboDelayDicRemove.ContainsKey(entityId))
        {
            Debug.Log("Error comboDelayDicRemove.ContainsKey(entityId)");            
        }        
    }

    public override void RefreshEntityBaseInfo()
    {
            
    }

    public override void Init()
    {
        RoleInfo info = UserManager.instance.GetRoleInfo(roleType);

        // jumpCount starts at info.jump, which is above curMaxJumpCount. So no air jump is
        // possible until a landing or ground jump resets it to 0.
        jumpCount = info.jump;
        curMaxJumpCount = info.jump - 1;

        animator = GetComponent<Animator>();
        groundHeight = transform.position.y;
        attackObj = transform.Find("AttackBombPosition");
        rigid = GetComponent<Rigidbody2D>();
        _magnetEffect = transform.Find("MagnetTrigger").GetComponent<RoleMagnet>();
        _attackFire = transform.Find("AttackBombPosition").GetComponent<Animator>();
        _roleInvincible = transform.Find("SpeedUp").GetComponent<RoleInvincible>();
        // These UI objects are looked up by hierarchy path, so renaming or moving them in the
        // scene breaks Init.
        comboEffectAnimator = GameObject.Find("Canvas/UI/ComboRoot").GetComponent<Animator>();
        comboEffectText = GameObject.Find("Canvas/UI/ComboRoot/ComboNum").GetComponent<Text>();
        comboShowViewAnimator = GameObject.Find("Canvas/UI/WellDone").GetComponent<Animator>();
        avoidenceTime = MonoSingleton<GameManager>.Instance().roleAvoidenceTime;
        shadow = transform.Find("Shadow");
        if (shadow != null)
        {
            shadow.gameObject.SetActive(false);
        }
        // Equips gun 0 and hides every other gun. OnEnter then switches to the role's own weapon
        // through ChangeWeapons.
        _currentGun = gunList[0];
        for (int i = 1, count = gunList.Count; i < gunList.Count; i++)
        {
	        gunList[i].gameObject.SetActive(false);
        }
        _bodyTrigger = transform.Find("BodyTrigger").GetComponent<BoxCollider2D>();
        // Captured before any SetBodySizeForJump call, so it holds the unhalved height.
        bodyJumpScaleY = _bodyTrigger.size.y;
        dohurtEffect = GameObject.Find("Hurt").GetComponent<DoHurt>();
        _audioManager = MonoSingleton<AudioManager>.Instance();
        initPos = transform.position;
    }

    /// <summary>
    /// 重置角色信息
    /// </summary>
    public void RefreshRoleInfo()
    {
        RoleInfo info = UserManager.instance.GetRoleInfo(roleType);
        lifeCount = info.life;
        Hp = info.hp;
        curHp = Hp;
        roleLv = info.level;
        comboDamage = info.tap;
        ResetHpStatus();
        selfHpImage.fillAmount = curHp/ Hp;
        _currentGun.RefreshDamage(info.atk, roleLv);
        mainGame.SetHp(curHp, Hp);
    }

    /// <summary>
    /// 角色复活
    /// </summary>
    public void RoleRebirth()
    {
        lifeCount = 1;
        curHp = Hp;
        selfHpImage.fillAmount = 1;
        DoResurgenceAvoidence();
        ChangeRoleStatus(RoleStatus.Run);
    }

    public void StartmagnetEffect(float time)
    {
        _magnetEffect.DoMagnetEffect(time);
    }

    /// <summary>
    /// The percentage is of current HP, not max. For example, curHp 40 with percent 50 becomes 60,
    /// capped at Hp. At 0 HP nothing is added.
    /// </summary>
    public void AddHp(float percent)
    {
        curHp += curHp * percent / 100;
        if (curHp > Hp)
        {
            curHp = Hp;
        }
        selfHpImage.fillAmount = curHp / Hp;
        mainGame.SetHp(curHp, Hp);
        ResetHpStatus();
        recoverEffect.Play();
    }

    /// <summary>
    /// After the base call it clears combo queues, refreshes HP and the lives text, and logs the
    /// difficulty reached to Analytics. It then marks tempRole dead, pins the role kinematic at a
    /// fixed height, spawns the revival prefab and starts avoidance for avoidenceTime. Finally it
    /// broadcasts a full HP ratio of 1.
    /// </summary>
    public override void DoResurgenceAvoidence()
    {
        base.DoResurgenceAvoidence();
        DelayComboReset();
        ResetHpStatus();
        lifeNumText.text = lifeCount.ToString();

        Dictionary<string, object> result = new Dictionary<string, object>();
        result.Add("CurrentLevel", manager.gameHardDegree + " Level");
        Analytics.CustomEvent("RoleDeadLevelCount", result);

        tempRole.ChangeToDead();
        DoArouseRole();
        GameObject resurgence = Resources.Load("Prefabs/Fuhuo") as GameObject;
        GameObject obj = Instantiate(resurgence);
        // Passing false keeps the prefab's local placement relative to the role.
        obj.transform.SetParent(transform, false);
        StartCoroutine(DoAvoidence(avoidenceTime));
        EventDispatcher.FireEventHandler(EventMessageType.PlayerHpChange, new FloatEventParameters(1f));
    }

    public override void GameRefresh(float dt)
    {
        // HP status updates every frame, but combo timers advance only while the game is on.
        RefreshHpStatus(dt);
        if (manager.IsGameOn)
        {
            RefreshCombo(dt);
        }
    }

    public override void DoHurt(float damage, bool isShow = true)
    {
        // isShow false bypasses invincibility and avoidance. The dead line uses this, so falling
        // always hurts. Damage of zero or less is ignored.
        if ((isInvincible || isAvoidence) && isShow)
        {
            return;
        }
        if (damage <= 0)
        {
            return;
        }
        // Any hit breaks the current combo and records a new best combo.
        ComboReset();
        ColliderEffect();
        // Comparing lives before and after base.DoHurt separates a plain hit, which gets a short
        // avoidance, from one that cost a life, which plays the death sound.
        int previousLifeCount = lifeCount;
        base.DoHurt(damage, false);
        lifeNumText.text = lifeCount.ToString();
        // The hurt reaction runs when curHp is zero or above after base.DoHurt has applied the
        // damage.
        if (curHp >= 0)
        {
            ChangeRoleStatus(RoleStatus.Hurt);
            if (roleHurtMusicEffect != null)
            {
                if (curHp != Hp)
                {
                    _audioManager.PlayEffect(roleHurtMusicEffect);
                }
            }
            if (previousLifeCount == lifeCount)
            {
                StartCoroutine(DoAvoidence(doHurtAvoidenceTime));
            }
            else
            {
                if (roleDeadMusicEffect != null)
                {
                    _audioManager.PlayEffect(roleDeadMusicEffect);
                }
            }
        }        
        dohurtEffect.DoHarm();
    }

    /// <summary>
    /// Tints the sprite with originalColor, whose alpha OnEnter sets to 0.5, for the given time,
    /// then restores white. At the end it also sets isAlive back to true. WaitForSeconds counts
    /// scaled time, so the invincibility timeScale stretches or shrinks it.
    /// </summary>
    private IEnumerator DoAvoidence(float time)
    {
        isAvoidence = true;
        render.color = originalColor;
        yield return new WaitForSeconds(time);
        render.color = Vector4.one;
        isAvoidence = false;
        isAlive = true;
    }

    /// <summary>
    /// Enabling switches timeScale to manager.invincibleTime and puts the gun in invincible mode.
    /// The countdown is time * invincibleTime because RoleInvincible counts scaled deltaTime. For
    /// example, 5 s at scale 2 gives a 10-unit countdown, which lasts 5 real seconds. Disabling
    /// restores gameTimeScale, normal size, animator speed and auto fire.
    /// </summary>
    public void SetInvincibleStatus(bool enable, float time = 0)
    {
        if (enable)
        {           
            _currentGun.DoGunInvincible(enable);
            Time.timeScale = manager.invincibleTime;
            isInvincible = enable;
            DoFireInvincibleBullet();
            _roleInvincible.DoInvincible(time * manager.invincibleTime);
            invincibleImage.fillAmount = 1;
            // The role shrinks to 0.8 and is lifted by 0.5 while invincible. On disable the scale
            // returns to 0.5, or 0.36 for NLDS.
            transform.localScale = Vector3.one * 0.8f;
            transform.localPosition += new Vector3(0, 0.5F, 0);
            animator.speed += animator.speed * 0.1f;
            if (roleUniqueMusicEffect != null)
            {
                _audioManager.PlayEffect(roleUniqueMusicEffect);
            }
            // Forces Run so the invincible run animation replaces any jump or hurt state.
            if (!playerStatus.Equals(RoleStatus.Run))
            {
                ChangeRoleStatus(RoleStatus.Run, true);
            }
        }
        else
        {
            animator.speed = 1;
            mainGame.isAutoFire = false;
            Time.timeScale = manager.gameTimeScale;
            isInvincible = enable;
            invincibleImage.fillAmount = 0f;
            transform.localScale = Vector3.one * (roleType != RoleType.NLDS ? 0.5f : 0.36f);
            _currentGun.DoGunInvincible(enable);
            mainGame.InvincibleState();
        }
        // GameManager reads a speed coefficient of 0.5 while invincible and 0 otherwise.
        MonoSingleton<GameManager>.Instance().InvincibleSpeedCoeficent = (enable? 0.5f:0f);
    }

    public bool isInGround()
    {
        return _isInGround;
    }

    /// <summary>
    /// Stops the game, empties every combo queue, shows the Dead state, and raises GameResult one
    /// scaled second later.
    /// </summary>
    public override void DoDead()
    {
        if (roleDeadMusicEffect != null)
        {
            _audioManager.PlayEffect(roleDeadMusicEffect);
        }
        ComboReset();
        isAlive = false;
        curHp = 0;
        ResetHpStatus();
        mainGame.isFire = false;
        DelayComboReset();
        MonoSingleton<GameManager>.Instance().IsGameOn = false;
        ChangeRoleStatus(RoleStatus.Dead);        
        StartCoroutine("GameOver");
    }

    IEnumerator GameOver()
    {
        yield return new WaitForSeconds(1);
        EventDispatcher.FireEventHandler(EventMessageType.GameResult, null);
    }

    public void RefreshFlyStatus(bool isFly = true)
    {
        // Multiplies or divides the current gravityScale, so enable and disable calls must be
        // paired. For example, 2 with factor 1.5 becomes 3 and then returns to 2. Two enables in a
        // row compound.
        rigid.gravityScale = isFly?rigid.gravityScale * flyGravityScale : rigid.gravityScale / flyGravityScale;
        
    }

    /// <summary>
    /// A full jump happens on the ground or with combo entities in reach, and it also hits each
    /// entity not already marked for removal. Otherwise an air jump needs a free jump slot and an
    /// animation that has started.
    /// </summary>
    public void DoJump()
    {
        if(isInvincible && !manager.isFromMap)
        {
            return;
        }
        if (isInGround() || comboObjectList.Count > 0)
        {
            // Zeroing velocity first makes the jump height independent of the current fall speed.
            rigid.velocity = Vector3.zero;
            rigid.velocity += roleJumpSpeed;
            rigid.AddForce(new Vector2(0, jumpSpeedForce));
            if (shadow != null)
            {
                shadow.gameObject.SetActive(false);
            }
            if (isInGround())
            {
                ChangeRoleStatus(RoleStatus.Jump, true);
                _isInGround = false;
            }
            else if (playerStatus.Equals(RoleStatus.Jump2))
            {
                animator.SetTrigger("ForceJump2");
            }
            else
            {
                ChangeRoleStatus(RoleStatus.Jump2, true);
            }

            int riseCount = 0;
            if (comboObjectList.Count > 0)
            {                
                foreach (BaseEntity entity in comboObjectList.Values)
                {
                    // Each hit increments comboCount before GetComboCount. So with comboCount
                    // starting at 0, the first two entities trigger with 0 and the third with 1.
                    if (!comboDelayDicRemove.ContainsKey(entity.entityId))
                    {
                        RoleDoCombo();
                        entity.DoComboTrigger(GetComboCount(), comboDamage);
                        riseCount++;
                    }
                }
                if (riseCount > 0)
                {
                    DoCombEffect();
                    int count = comboCount;
                    // The combo counter UI appears from 2 hits: AniState 1 for exactly 2, and 2
                    // for more.
                    if (count > 1)
                    {
                        if (count == 2)
                        {
                            comboEffectAnimator.SetInteger("AniState", 1);
                        }
                        else
                        {
                            comboEffectAnimator.SetInteger("AniState", 2);
                        }                        
                        comboEffectText.text = count.ToString();
                    }
                }
                // Empties the entity list but keeps the count. The same entities cannot be hit
                // again on the next tap, and the switch below still sees the total.
                ComboReset(false);
                // Counts 2 to 8 map to praise states 1 to 7, any higher count maps to 8, and 0 or
                // 1 shows nothing.
                switch (comboCount)
                {
                    case 0:
                    case 1:
                        break;
                    case 2:
                        comboShowViewAnimator.SetInteger("AniState", 1);
                        break;
                    case 3:
                        comboShowViewAnimator.SetInteger("AniState", 2);
                        break;
                    case 4:
                        comboShowViewAnimator.SetInteger("AniState", 3);
                        break;
                    case 5:
                        comboShowViewAnimator.SetInteger("AniState", 4);
                        break;
                    case 6:
                        comboShowViewAnimator.SetInteger("AniState", 5);
                        break;
                    case 7:
                        comboShowViewAnimator.SetInteger("AniState", 6);
                        break;
                    case 8:
                        comboShowViewAnimator.SetInteger("AniState", 7);
                        break;
                    default:
                        comboShowViewAnimator.SetInteger("AniState", 8);
                        break;
                }
            }

            // A ground or combo jump refills every air jump.
            jumpCount = 0;
        }
        else if (jumpCount < curMaxJumpCount && stateInfo.normalizedTime > 0)
        {
            if (playerStatus.Equals(RoleStatus.Jump2))
            {
                animator.SetTrigger("ForceJump2");
            }
            else
            {
                ChangeRoleStatus(RoleStatus.Jump2, true);
            }
            if (shadow != null)
            {
                shadow.gameObject.SetActive(false);
            }

            // The air jump also zeroes velocity and uses the separate roleJump2Speed and
            // jumpSpeed2Force values.
            rigid.velocity = Vector3.zero;
            rigid.velocity += roleJump2Speed;
            rigid.AddForce(new Vector2(0, jumpSpeed2Force));
            jumpCount++;
        }
    }

    public void DoAttack()
    {
        _currentGun.DoFire();
    }

    /// <summary>
    /// Stops any fire in progress on the equipped gun.
    /// </summary>
    public void DoAttackDone()
    {
        _currentGun.InterruptFire();
    }

    public void DoAttackResult()
    {
        _currentGun.DoFire();
    }

    /// <summary>
    /// Writes the enum's integer value to AniState. isForce resends the same state to replay an
    /// animation. The return value tells whether it was written.
    /// </summary>
    public bool ChangeRoleStatus(RoleStatus status, bool isForce = false)
    {
        bool isChanged = false;
        if (!playerStatus.Equals(status) || isForce)
        {
            playerStatus = status;
            animator.SetInteger("AniState", (int) status);
            isChanged = true;
        }
        return isChanged;
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // Equipping the weapon relies on _currentGun from Init. _selfCollider is cached here for
        // CheckGround.
        base.Init();
        ChangeWeapons(UserManager.instance.GetRoleInfo(roleType).weapon);
        originalColor = new Vector4(originalColor.x, originalColor.y, originalColor.z, 0.5f);
        RefreshRoleInfo();
        _selfCollider = GetComponent<BoxCollider2D>();
    }

    private void OnCollisionEnter2D(Collision2D coll)
    {
        // Counts as a landing either during a combo when the collider is not the dead line, or
        // when airborne and touching Ground. The landing is still rejected unless a downward ray
        // confirms flat ground.
        if ((comboCount != 0 && !coll.gameObject.CompareTag(Tags.DeadLine)) || (!_isInGround && coll.gameObject.CompareTag(Tags.Ground)))
        {
            if (!CheckGround())
            {
                return;
            }
            ComboReset();
            ChangeRoleStatus(RoleStatus.Run);
            jumpCount = 0;
            _isInGround = true;
        }
        else if (coll.gameObject.CompareTag(Tags.DeadLine))
        {
            // curHp + 5 with isShow false exceeds the remaining HP and skips invincibility. For
            // example, curHp 30 deals 35.
            DoHurt(curHp + 5, false);
        }
    }
    /// <summary>
    /// Casts three downward rays on GameBorderLayer, from the body collider's centre and from its
    /// left and right edges (offset ± half the width). The result is true if any of them hits a
    /// surface whose normal is exactly up, so a sloped surface fails the test.
    /// </summary>
    private bool CheckGround()
    {
        Vector2 centerOrigin = transform.TransformPoint(_selfCollider.offset);
        Vector2 rightOrigin = transform.TransformPoint(_selfCollider.offset + new Vector2(_selfCollider.size.x, 0) * 0.5f);
        Vector2 leftOrigin = transform.TransformPoint(_selfCollider.offset + new Vector2(-_selfCollider.size.x, 0) * 0.5f);
        RaycastHit2D centerHit = Physics2D.Raycast(centerOrigin, Vector2.down, float.PositiveInfinity, LayerMask.GetMask("GameBorderLayer"));
        RaycastHit2D rightHit = Physics2D.Raycast(rightOrigin, Vector2.down, float.PositiveInfinity, LayerMask.GetMask("GameBorderLayer"));
        RaycastHit2D leftHit = Physics2D.Raycast(leftOrigin, Vector2.down, float.PositiveInfinity, LayerMask.GetMask("GameBorderLayer"));
        if (centerHit != null && centerHit.normal == Vector2.up)
        {
            return true;
        }
        if (rightHit != null && rightHit.normal == Vector2.up)
        {
            return true;
        }
        if (leftHit != null && leftHit.normal == Vector2.up)
        {
            return true;
        }


        return false;
    }

    private void OnCollisionExit2D(Collision2D coll)
    {
        if (_isInGround && coll.gameObject.CompareTag(Tags.Ground))
        {
            // From the map, leaving Ground counts only while moving upward. So falling or sliding
            // across ground colliders keeps the role grounded.
            if (manager.isFromMap)
            {
                if (rigid.velocity.y > 0)
                {
                    _isInGround = false;
                }
            }
            else
            {
                _isInGround = false;
            }
        }          
    }

    public void ChangeBaseGun()
    {
        RoleInfo info = UserManager.instance.GetRoleInfo(roleType);
        ChangeWeapons(info.weapon);
    }

    /// <summary>
    /// Hands the next gun type to the old gun and stops its fire. It then activates the gun at
    /// index (int)type and resets it with the current invincibility state. WeaponInfo bullets
    /// override count when they are available. isChangeGun is true only for a weapon other than the
    /// role's default.
    /// </summary>
    public void ChangeWeapons(GunType type, float count = 0)
    {
        _currentGun.GunDisable(type);
        _currentGun.InterruptFire();
        _currentGun = gunList[(int)type];
        _currentGun.gameObject.SetActive(true);

        WeaponInfo info = UserManager.instance.GetWeaponInfo(type);
        if (info != null)
        {
            count = info.bullets;
        }

        _currentGun.Reset(isInvincible, count);
        RoleInfo roleInfo = UserManager.instance.GetRoleInfo(roleType);
        if (type.Equals(roleInfo.weapon))
        {
            isChangeGun = false;
        }
        else
        {
            isChangeGun = true;
        }
        _currentGun.RefreshDamage(roleInfo.atk, roleInfo.level);
    }

    /// <summary>
    /// 无敌状态下启动立即子弹发射
    /// </summary>
    public void DoFireInvincibleBullet()
    {
        // Fire must be enabled before DoFire, so invincibility starts shooting at once.
        _currentGun.enableFire = true;
        _currentGun.DoFire();
    }

    public void RoleControllPause()
    {
        // Freezes physics and animation for this role only. RoleConatrollContinue turns both back
        // on.
        rigid.simulated = false;
        animator.enabled = false;
    }

    public void RoleConatrollContinue()
    {
        rigid.simulated = true;
        animator.enabled = true;
    }
}
