/*
 * Charge-and-release gun. DoCreaeteBullet runs a coroutine that spawns bullets under rule,
 * configures each one by attackType and keeps the latest as curBullet. While a bullet is held,
 * UpdateRefresh grows its scale with charge time up to XuliTime. InterruptFire releases it with
 * damage scaled by the charge and a horizontal speed, and afterwards the reload countdown
 * re-enables firing and resets the charge.
 */
using System.Collections;
using System.Collections.Generic;
using Common;
using UnityEngine;

public class XuLiGun : Gun
{ 
    public float XuliTime = 3f;

    public GameObject rule;

    public Vector3 scaleSpeed = new Vector3(1f, 1f, 1f);

    private Bullet curBullet;
    private float curXuliTime;
    public float scaleCoefficient = 1.5f;

    private GameManager manager;

    void Start()
    {
        manager = MonoSingleton<GameManager>.Instance();
        // Until a shot is spawned, curBullet is the Bullet on the castEntity template.
        curBullet = castEntity.GetComponent<Bullet>();
    }

    public override void Fire()
    {
        // Fire only plays the attack sound; bullets come from DoCreaeteBullet.
        if (enableFire)
        {
            _audioManager.PlayEffect(StaticConfig.Audio_Attack);
        }
    }
    public override void DoCreaeteBullet()
    {
        if (gunMusicEffect != null)
        {
            _audioManager.PlayEffect(gunMusicEffect, 1);
        }

        StartCoroutine(LaunchAttack());
    }
    private IEnumerator LaunchAttack()
    {
        // attackPosList, delayTime and coolingTime must each have at least _onShootCount entries.
        for (int i = 0; i < _onShootCount; i++)
        {
            var bomb = Instantiate(castEntity);

            // Parented to rule with local values kept, then moved to the attack point in world
            // space.
            bomb.transform.SetParent(rule.transform, false);
            bomb.transform.position = attackPosList[i].position;


            var bullet = bomb.GetComponent<Bullet>();
            curBullet = bullet;
            bullet.type = gun;
            bullet.bulletDelayTime = delayTime[i];
            bullet.buttleType = attackType;
            bullet.damage = bulletDamage;

            switch (attackType)
            {
                case Common.BulletType.Angle:
                    bomb.transform.rotation = attackPosList[i].rotation;
                    bullet.speed = -bullet.transform.up * shootForce;
                    break;
                case Common.BulletType.Linear:
                    // ProjectileGun linear bullets keep the speed set on the prefab.
                    if (!gun.Equals(Common.GunType.ProjectileGun))
                    {
                        bullet.speed = new Vector3(-shootForce, 0, 0);
                    }
                    break;
                case Common.BulletType.Parabola:
                    bomb.transform.rotation = attackPosList[i].rotation;
                    // The Parabola case requires the spawned bullet to be a BulletParabola;
                    // otherwise the cast throws.
                    var bulletParabola = (BulletParabola)bullet;
                    var bulletForce = -bullet.transform.up * shootForce;
                    bulletParabola.force = bulletForce;
                    bulletParabola.Init();
                    break;
            }

            yield return new WaitForSeconds(coolingTime[i]);
        }
    }

    public override void InterruptFire()
    {
        base.InterruptFire();
        if (curBullet != null)
        {
            curBullet.isActive = true;
            var localScale = curBullet.transform.localScale;


            var position = curBullet.transform.position;
            curBullet.transform.SetParent(null);
            // The damage multiplier is 1 + t³, with t in charge seconds: two seconds gives 9
            // times, and a full 3-second charge gives 28 times.
            curBullet.damage *= (1 + curXuliTime * curXuliTime * curXuliTime);
            curBullet.transform.position = position;
            curBullet.speed = new Vector3(-shootForce, 0, 0);
            // Charge is pinned at its maximum, so nothing charges until the reload branch resets
            // it to 0.
            curXuliTime = XuliTime;
            curBullet = null;
        }
    }

    public override void UpdateRefresh()
    {
        if (curBullet != null)
        {
            if (curXuliTime < XuliTime)
            {
                curXuliTime += Time.deltaTime;
                Debug.Log(curXuliTime / XuliTime);
                var value = Mathf.Clamp01(curXuliTime / XuliTime);
                Debug.Log("value =====================================" + value);
                // Scale is linear in the charge fraction: 1.5 of 3 seconds gives half of
                // scaleSpeed.
                curBullet.transform.localScale = scaleSpeed * value;
                if (curXuliTime >= XuliTime)//按住时间大等于充值时间
                {
                    curXuliTime = XuliTime;  //设为充值时间
                    curBullet.transform.localScale = scaleSpeed * value;
                }
            }
        }
        else
        {
            // Reload only counts down while no bullet is being held.
            if (_currentReloadTime > 0)
            {
                _currentReloadTime -= Time.deltaTime;
                if (_currentReloadTime <= 0)
                {
                    curXuliTime = 0;
                    Debug.Log("*****************************************************");
                    enableFire = true;
                }
            }
        }

    }
}
