/*
 * Fires bullets from a list of muzzle points in timed bursts, with a cooldown that blocks the next
 * burst. Fire checks enableFire and calls DoAttack, which starts the cooldown and either spawns
 * one invincible bullet or plays the fire animation and starts the LaunchAttack coroutine. Update
 * calls UpdateRefresh to count the cooldown down. For any gun other than BaseGun, Update also
 * drains a HUD fill bar over the usage time and switches the player back to the base gun when the
 * time runs out. Init runs from Awake and must come first, because it sets _onShootCount and
 * computes totalReloadTime.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class Gun : MonoBehaviour
{
    /// <summary>
    /// Muzzle points of a burst. The count sets _onShootCount, and LaunchAttack and ResetReloadTime
    /// index coolingTime and delayTime by the same index, so those lists need at least this many
    /// entries.
    /// </summary>
    public List<Transform> attackPosList;
    /// <summary>
    /// Seconds LaunchAttack waits after the shot at each index.
    /// </summary>
    public List<float> coolingTime;
    /// <summary>
    /// Handed to each bullet as bulletDelayTime and added to totalReloadTime for multi-point guns.
    /// </summary>
    public List<float> delayTime;
    public GameObject castEntity;
    public float reloadingTime;
    public Common.GunType gun;
    public float shootForce;
    [HideInInspector]
    public bool enableFire;
    public Common.BulletType attackType;
    /// <summary>
    /// Set to attackPosList.Count in Init.
    /// </summary>
    [HideInInspector]
    public int _onShootCount = 0;
    /// <summary>
    /// Seconds of cooldown left; UpdateRefresh counts it down.
    /// </summary>
    protected float _currentReloadTime;
    [HideInInspector]
    public float invincibleTime = 2;
    [HideInInspector]
    public float totalReloadTime;
    protected bool isFreeBullet;

    /// <summary>
    /// 获得枪支的总使用时长
    /// </summary>
    public float CurTotalUseTime { get { return curTotalUseTime; } }

    /// <summary>
    /// Length of the usage timer in seconds; Reset sets it from totalTime, or to 20 when totalTime
    /// is 0.
    /// </summary>
    private float gunTotalUseTime = 20;//枪支的使用时长
    private Text _goldText;
    public Animator fireEffect;
    protected AudioManager _audioManager;

    [HideInInspector]
    public float bulletDamage;
    private float weaponDamage;
    public AudioClip gunMusicEffect;
    [HideInInspector]
    public static bool isInvincible;
    [Header("无敌释放位置")]
    public Transform invincibleTransform;
    [HideInInspector]
    public GameObject invincibleBullet;
    /// <summary>
    /// Usage seconds left; Update subtracts from it each frame.
    /// </summary>
    private float curTotalUseTime;
    private GameManager _manager;
    /// <summary>
    /// Only looked up for guns other than BaseGun, so the base gun's usage timer never drains.
    /// </summary>
    private Image progressImage;

    private void Awake()
    {
        _manager = MonoSingleton<GameManager>.Instance();
        Init();
    }

    /// <summary>
    /// Entering invincibility swaps the cooldown for invincibleTime; leaving recomputes the normal
    /// cooldown.
    /// </summary>
    public void DoGunInvincible(bool enable)
    {
        isInvincible = enable;
        if (isInvincible)
        {
            Debug.Log("******************开始      无敌状态************************");
            totalReloadTime = invincibleTime;
        }
        else
        {
            Debug.Log("******************结束    无敌状态************************");
            ResetReloadTime();
        }
    }

    /// <summary>
    /// With more than one muzzle point, the cooldown is the sum of every coolingTime up to the
    /// point count, plus all delayTime entries, plus reloadingTime. With one point it is
    /// reloadingTime alone. Example: coolingTime {0.1, 0.1, 0.1}, delayTime {0, 0.2, 0.4} and
    /// reloadingTime 1 give 0.3 + 0.6 + 1 = 1.9.
    /// </summary>
    public void ResetReloadTime()
    {
        totalReloadTime = 0;
        if (_onShootCount > 1)
        {
            for (int i = 0; i < _onShootCount; i++)
            {
                totalReloadTime += coolingTime[i];
            }
            for (int i = 0; i < delayTime.Count; i++)
            {
                totalReloadTime += delayTime[i];
            }
        }
        totalReloadTime += reloadingTime;
    }

    public virtual void Init()
    {
        // Must be set before ResetReloadTime, which reads it.
        _onShootCount = attackPosList.Count;
        Vector3 firePos = transform.position;
        ResetReloadTime();
        isFreeBullet = gun.Equals(Common.GunType.BaseGun);

        // Fallbacks come from the running player and from a BaseGun/FirePos sibling, so
        // transform.parent must exist when invincibleTransform is not assigned.
        if (invincibleBullet == null) invincibleBullet = _manager.controller.runPlayer.CurrentWudiBullet;
        if (invincibleTransform == null) invincibleTransform = transform.parent.Find("BaseGun/FirePos");

        //火焰效果
        Transform t = transform.Find("FireEffect");
        if (t != null)
        {
            fireEffect = t.GetComponent<Animator>();
        }
        // Reactivates the object, clears the cooldown, recomputes totalReloadTime, enables firing
        // and, for guns other than BaseGun, refills the usage bar.
        Reset(false);

        _audioManager = MonoSingleton<AudioManager>.Instance();
        WeaponInfo info = UserManager.instance.GetWeaponInfo(gun);
        // Damage stays 0 until RefreshDamage is called.
        bulletDamage = 0f;
        if (info != null)
        {
            // If no weapon info is found, weaponDamage keeps its previous value.
            weaponDamage = UserManager.instance.GetWeaponInfo(gun).atk;
        }
    }

    /// <summary>
    /// Bullet damage is the caller's damage plus the weapon attack from Init, for example 10 + 5 =
    /// 15.
    /// </summary>
    public void RefreshDamage(float damage, float roleLv)
    {
        bulletDamage = damage + weaponDamage;
    }

    /// <summary>
    /// With isWudi true, totalReloadTime is left as it is, keeping a value set by DoGunInvincible.
    /// </summary>
    public void Reset(bool isWudi, float totalTime = 0)
    {
        gameObject.SetActive(true);
        _currentReloadTime = 0;
        if (!isWudi) ResetReloadTime();
        enableFire = true;
        //如果是基础枪支，不会出现在hud中
        if (!gun.Equals(Common.GunType.BaseGun))
        {
            if (progressImage == null)
            {
                progressImage = GameObject.Find("Canvas/UI/GamePanel/GamePlaying/Img_Magnet/Img_State").GetComponent<Image>();
            }
            gunTotalUseTime = totalTime != 0 ? totalTime : 20;
            curTotalUseTime = gunTotalUseTime;
            progressImage.fillAmount = 1f;
        }
    }

    public virtual void InterruptFire()
    {

    }

    /// <summary>
    /// 做攻击相关的
    /// </summary>
    public void DoAttack()
    {
        // The cooldown starts now; enableFire is cleared at the end so UpdateRefresh counts it
        // down.
        _currentReloadTime = (isInvincible) ? invincibleTime : totalReloadTime;

        if (isInvincible)
        {
            // An invincible attack is one bullet at invincibleTransform, with no animation or
            // sound.
            GameObject firBullet = Instantiate(invincibleBullet);
            firBullet.transform.SetParent(null, false);
            firBullet.transform.position = invincibleTransform.position;
        }
        else
        {
            //================  动画  ==========================
            if (fireEffect != null)
            {
                fireEffect.gameObject.SetActive(true);
                fireEffect.SetBool("isFire", true);
            }
            //================  动画  ==========================

            DoCreaeteBullet();
        }
        enableFire = false;
    }

    void Update()
    {
        UpdateRefresh();
        // While invincible, the usage timer is frozen.
        if (isInvincible) return;
        if (_manager.IsGameOn && progressImage != null)
        {
            curTotalUseTime -= Time.deltaTime;
            progressImage.fillAmount = curTotalUseTime / gunTotalUseTime;
            // On expiry the player goes back to the base gun; this branch repeats on each frame
            // while the time stays at or below zero and the image is set.
            if (curTotalUseTime <= 0)
            {
                progressImage.fillAmount = 0f;
                _manager.controller.runPlayer.ChangeBaseGun();
            }
        }
    }

    /// <summary>
    /// Example: a 1.9 s cooldown at 60 frames per second re-enables firing after about 114 frames.
    /// A cooldown of exactly 0 re-enables firing on the next call.
    /// </summary>
    public virtual void UpdateRefresh()
    {
        if (!enableFire)
        {
            if (_currentReloadTime > 0)
            {
                _currentReloadTime -= Time.deltaTime;
                if (_currentReloadTime <= 0)
                {
                    enableFire = true;
                }
            }
            else if (_currentReloadTime == 0)
            {
                enableFire = true;
            }
        }
    }

    public virtual void DoCreaeteBullet()
    {
        // The shot sound plays at half volume before the burst starts.
        if (gunMusicEffect != null)
            _audioManager.PlayEffect(gunMusicEffect, 0.5f);
        StartCoroutine(LaunchAttack());
    }

    /// <summary>
    /// Spawns one bullet per muzzle point in order and waits coolingTime[i] after each one,
    /// including the last.
    /// </summary>
    IEnumerator LaunchAttack()
    {
        //连射
        for (int i = 0; i < _onShootCount; i++)
        {
            GameObject bomb = Instantiate(castEntity);
            bomb.transform.SetParent(null, false);
            bomb.transform.position = attackPosList[i].position;
            Bullet bullet = bomb.GetComponent<Bullet>();
            bullet.type = gun;
            bullet.bulletDelayTime = delayTime[i];
            bullet.buttleType = attackType;
            bullet.damage = bulletDamage;
            switch (attackType)
            {
                case Common.BulletType.Angle:
                    bomb.transform.rotation = attackPosList[i].rotation;
                    // Angle bullets copy the muzzle rotation and move along their own negative up
                    // axis at shootForce.
                    bullet.speed = -bullet.transform.up * shootForce;
                    break;
                case Common.BulletType.Linear:
                    // Linear bullets move along negative x; a ProjectileGun keeps the bullet's own
                    // speed.
                    if (!gun.Equals(Common.GunType.ProjectileGun))
                    {
                        bullet.speed = new Vector3(-shootForce, 0, 0);
                    }
                    break;
                case Common.BulletType.Parabola:
                    bomb.transform.rotation = attackPosList[i].rotation;
                    // This cast requires castEntity's Bullet component to be a BulletParabola;
                    // otherwise it throws InvalidCastException.
                    BulletParabola parabola = (BulletParabola)bullet;
                    parabola.force = -bullet.transform.up * shootForce;
                    parabola.Init();
                    break;
            }
            yield return new WaitForSeconds(coolingTime[i]);
        }
    }

    /// <summary>
    /// Entry point that Tank uses; it is virtual so subclasses can change what firing does.
    /// </summary>
    public virtual void DoFire()
    {
        Fire();
    }

    /// <summary>
    /// 枪的功能都在此处
    /// </summary>
    public virtual void Fire()
    {
        if (enableFire)
        {
            DoAttack();
        }
    }

    /// <summary>
    /// Hides and interrupts this gun unless its type matches, so calling it on all guns leaves only
    /// the chosen type active.
    /// </summary>
    public void GunDisable(Common.GunType type)
    {
        if (!gun.Equals(type))
        {
            gameObject.SetActive(false);
            InterruptFire();
        }
    }
}
