/*
 * While the game is on and a run controller exists, counts coolingTime down and then fires the
 * next entry of attacks, cycling through the list. Each shot instantiates the attack's bullet
 * under the road at firePoint, or at this object when firePoint is unset. The bullet gets a
 * velocity of bulletSpeed along the player-to-fire-point direction and is recorded in that
 * attack's bullets list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Boss技能：游戏进行中按冷却时间向角色发射子弹，当前技能发出的子弹保存在CurrentAttack.bullets
/// </summary>
public class BossSkillController : MonoBehaviour
{
    [System.Serializable]
    public class BossAttack
    {
        public GameObject bulletPrefab;
        public float bulletSpeed = 5;
        [HideInInspector] public List<Bullet> bullets = new List<Bullet>();
    }

    public List<BossAttack> attacks = new List<BossAttack>();
    public float coolingTime = 3f;
    public Transform firePoint;

    private int _attackIndex;
    private float _currentTime;
    private GameManager _manager;

    public BossAttack CurrentAttack
    {
        get { return attacks[_attackIndex]; }
    }

    void Start()
    {
        _manager = MonoSingleton<GameManager>.Instance();
        // The first shot comes one full coolingTime after Start.
        _currentTime = coolingTime;
    }

    void Update()
    {
        if (!_manager.IsGameOn || _manager.controller == null || attacks.Count == 0)
        {
            return;
        }
        _currentTime -= Time.deltaTime;
        if (_currentTime <= 0)
        {
            _currentTime = coolingTime;
            // The index advances before firing, so with 3 attacks the shots go 1, 2, 0, 1…; with a
            // single attack it stays 0.
            _attackIndex = (_attackIndex + 1) % attacks.Count;
            Fire(CurrentAttack);
        }
    }

    //朝角色发射子弹
    private void Fire(BossAttack attack)
    {
        // Unity's overloaded null check drops bullets already destroyed, so the list holds only
        // live ones.
        attack.bullets.RemoveAll(b => b == null);
        Vector3 from = firePoint != null ? firePoint.position : transform.position;
        GameObject obj = Instantiate(attack.bulletPrefab);
        // Parenting to the road makes the bullet scroll along with it.
        obj.transform.SetParent(_manager.controller.road, false);
        obj.transform.position = from;
        Bullet bullet = obj.GetComponent<Bullet>();
        bullet.speed = (from - _manager.controller.runPlayer.transform.position).normalized * attack.bulletSpeed;
        attack.bullets.Add(bullet);
    }
}
