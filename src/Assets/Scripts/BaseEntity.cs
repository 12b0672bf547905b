/*
 * Shared base for game entities that take damage, move at a constant speed, show a timed health
 * bar and drop gold or diamonds. Awake runs Init, which caches components, records the first Hp
 * and damage as defaults and fetches the GameManager. Start then runs OnEnter, which rescales Hp,
 * score and damage by the manager's gameHardDegree. While the game is on, Update ticks the
 * health-bar timer and GameRefresh each frame. DoHurt lowers curHp, spawns a damage text and
 * refreshes the bar, then either schedules a colour recovery, revives the entity with a spent
 * life, or calls DoDead; virtual hooks let subclasses add effects.
 */
using System.Collections;
using Common;
using DG.Tweening;
using UnityEngine;

public class BaseEntity : MonoBehaviour
{
    [HideInInspector] public SpriteRenderer render;

    /// <summary>
    /// Colour restored by Recover after a hit; Init sets it to opaque white.
    /// </summary>
    protected Vector4 originalColor;
    [HideInInspector] public float curHp;
    public float Hp = 100;
    public int hpCoefficient = 10;
    public float damageCoefficient;
    public float damage = 50;
    public bool isColliderLeft = true;
    public bool isColliderRight = true;
    public bool enableHurt = true;

    /// <summary>
    /// 撞击落地初速度
    /// </summary>
    public Vector3 speed;

    protected bool isAlive = true;
    protected bool isNeedMove;

    /// <summary>
    /// Seconds the health bar stays visible after a hit when isShowHp is false; ResetHpStatus
    /// copies it into the countdown.
    /// </summary>
    public float hpLeftTime = 2f;

    public bool autoDestory;

    public bool isActive;
    [HideInInspector] public float score = 0;
    /// <summary>
    /// Extra lives: DoHurt decrements it on each lethal hit, and only a value still above zero
    /// afterwards revives the entity, so with the default 0 the first lethal hit kills.
    /// </summary>
    [HideInInspector] public int lifeCount = 0;
    protected GameManager manager;

    /// <summary>
    /// 峰值坐标
    /// </summary>
    protected Transform head;

    /// <summary>
    /// 血量节点
    /// </summary>
    protected Transform hpBar;

    public bool isShowHp = false;

    /// <summary>
    /// 当前血Gameobject剩余时间
    /// </summary>
    private float _currentHpLeftTime;

    /// <summary>
    /// 破坏特效
    /// </summary>
    public GameObject destoryEffect;

    /// <summary>
    /// 可击飞的
    /// </summary>
    public bool enableBlow;

    /// <summary>
    /// 碰撞器
    /// </summary>
    public BoxCollider2D boxCollider;
    /// <summary>
    /// 是否进行连击
    /// </summary>
    [HideInInspector]
    public bool enableCombo = false;
    //生成者
    [HideInInspector]public MonsterCreator monstorCreator;

    //爆炸时间
    public float comboTimeDelay = 2f;

    /// <summary>
    /// Assigned from entityStaticId in Init, so each Init call, including one made through
    /// InitData, hands out a new id.
    /// </summary>
    public int entityId;

    public static int entityStaticId;

    /// <summary>
    /// Base values captured from Hp and damage on the first Init; RefreshEntityBaseInfo scales from
    /// these rather than from the already scaled Hp, so repeated refreshes do not compound.
    /// </summary>
    protected float defaultHp = 0; 
    protected float defaultDamage = 0;
    private float lastHp = 0;
    /// <summary>
    /// Divisor that turns Hp into the score dropped when DoHurt kills the entity.
    /// </summary>
    protected float goldConvertNum = 10;
    /// <summary>
    /// 初始化
    /// </summary>
    public bool isInit;

    /// <summary>
    /// 连击
    /// </summary>
    /// <param name="ComboNum">连击数目</param>
    /// <param name="damageNum">伤害</param>
    public virtual void DoComboTrigger(int ComboNum, float damageNum)
    {
        // Marks the entity dead and raises score by 10% per combo step, floored: score 14 with
        // ComboNum 3 gives floor(14 × 1.3) = 18.
        isAlive = false;

        score = Mathf.Floor(score * (1 + ComboNum * 0.1f));

    }

    public virtual void DoBlow(RoleController role)
    {

    }
    /// <summary>
    /// 爆炸触发
    /// </summary>
    public virtual void OnBombTrigger()
    {
        // The effect is spawned unparented at this position, so it survives the Destroy below.
        if (destoryEffect != null)
        {
            GameObject obj = GameObject.Instantiate(destoryEffect);
            obj.transform.SetParent(null, false);
            obj.transform.position = transform.position;
        }
        Destroy(gameObject);
    }

    public void DropAward(int count, GoldType goldType)
    {
        // Each call handles one coin kind, and both the GoldChange amount and the cap come from
        // one digit of (defaultHp + gameHardDegree × hpCoefficient) / 10. Example: defaultHp 100,
        // hpCoefficient 10 and degree 5 give 150 / 10 = 15, so 0 big (hundreds digit), 1 small
        // (tens) and 5 silver (units), with GoldChange values of 0, 10 and 5.
        if (count == 0)
        {
            return;
        }

        string resourceName = string.Empty;
        //获取生成的路径
        int controlCount = 0;
        switch (goldType)
        {
            case GoldType.BigGold:
                resourceName = "BigGold";
                controlCount = (int)(defaultHp + manager.gameHardDegree * hpCoefficient) / 10 / 100;
                EventDispatcher.FireEventHandler(EventMessageType.GoldChange,new FloatEventParameters(controlCount*100));
                // A requested count above this digit is replaced by the same digit computed with
                // gameHardDegree fixed at 15.
                if (count > controlCount)
                {
                    count = (int)(defaultHp + 15 * hpCoefficient) / 10 / 100;
                }
                break;
            case GoldType.SmallGold:
                resourceName = "SmallGold";
                controlCount = (int)((defaultHp + manager.gameHardDegree * hpCoefficient) / 10f) % 100 / 10;
                EventDispatcher.FireEventHandler(EventMessageType.GoldChange, new FloatEventParameters(controlCount * 10));
                if (count > controlCount)
                {
                    count = (int)(defaultHp + 15 * hpCoefficient) / 10 % 100 / 10;
                }
                break;
            case GoldType.SliverGold:
                resourceName = "SilverGold";
                controlCount = (int)((defaultHp + manager.gameHardDegree * hpCoefficient) / 10f) % 100 % 10;
                EventDispatcher.FireEventHandler(EventMessageType.GoldChange, new FloatEventParameters(controlCount));
                if (count > controlCount)
                {
                    count = (int)(defaultHp + 15 * hpCoefficient) / 10 % 100 % 10;
                }
                break;
        }
        //获取生成的坐标
        Vector3 createPoint = transform.position;
        // 生成
        GameObject goldIcon = Resources.Load("Prefabs/InteractionItems/Gold/" + resourceName) as GameObject;
        GameObject gold = null;
        for (int i = 0; i < count; i++)
        {
            gold = GameObject.Instantiate(goldIcon);
            GoldIcon temp = gold.GetComponent<GoldIcon>();
            gold.transform.SetParent(null, false);
            float duration = Random.Range(0.05f, 0.1f);
            gold.transform.position = createPoint;
            temp.isAutoMove = true;
            temp.name = gameObject.name + i.ToString();
            temp.curMoveTime = duration;
            duration = Random.Range(0.2f, 0.4f);
            temp.moveToTargetPosTime = 1;
        }
    }

    /// <summary>
    /// 刷新血条状态
    /// </summary>
    /// <param name="dt"></param>
    public void RefreshHpStatus(float dt)
    {
        // Countdown started by ResetHpStatus; when it reaches zero the bar's parent node is hidden
        // and the timer stays at zero until the next hit.
        if (_currentHpLeftTime > 0)
        {
            _currentHpLeftTime -= dt;
            if (_currentHpLeftTime <= 0)
            {
                hpBar.parent.gameObject.SetActive(false);
                _currentHpLeftTime = 0;
            }
        }
    }

    public virtual void DoHurtEffect()
    {

    }

    void Update()
    {
        // Nothing ticks while the game is off, so health-bar timers and movement freeze.
        if (manager.IsGameOn)
        {
            RefreshHpStatus(Time.deltaTime);
            GameRefresh(Time.deltaTime);
        }
    }

    public virtual void GameRefresh(float dt)
    {
        if (isActive && isNeedMove)
        {
            // Moves against speed each frame using Time.deltaTime rather than dt, and forces local
            // z to 0.
            this.transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, 0) - speed * Time.deltaTime;
        }
    }

    public void DoGetDiamond(float hp)
    {
        //生成钻石逻辑
        float scoreNum = manager.gameHardDegree + 9 + (hp / 1000);
        EventDispatcher.FireEventHandler(EventMessageType.DiamondAdd, new FloatEventParameters(scoreNum));
        // Above degree 15, Hp is reset to the degree-15 value before counting; one diamond spawns
        // per full 1000 of Hp, so Hp 2500 spawns 2 and Hp below 1000 spawns none.
        if (manager.gameHardDegree > 15)
        {
            Hp = Mathf.Floor(defaultHp + 15 * hpCoefficient);
        }
        float createCount = Mathf.Floor(Hp / 1000);

        //获取生成的坐标
        Vector3 createPoint = transform.position;
        // 生成
        GameObject goldIcon = Resources.Load("Prefabs/InteractionItems/Gold/Diamond") as GameObject;
        GameObject gold = null;
        for (int i = 0; i < createCount; i++)
        {
            gold = GameObject.Instantiate(goldIcon);
            DiamondIcon temp = gold.GetComponent<DiamondIcon>();
            gold.transform.SetParent(null, false);
            float duration = Random.Range(0.05f, 0.1f);
            gold.transform.position = createPoint;
            temp.isAutoMove = true;
            temp.name = gameObject.name + i.ToString();
            temp.curMoveTime = duration;
            duration = Random.Range(0.2f, 0.4f);
            temp.moveToTargetPosTime = 1;
        }


    }

    public void DoGetScore(float scoreNum)
    {
        // Splits the amount into hundreds, tens and units, one coin kind each: 345 gives 3 big, 4
        // small and 5 silver. A zero score is raised to 1 so one silver coin drops, and fractions
        // are truncated.
        if (scoreNum == 0)
        {
            scoreNum = 1;
        }
        int bigGoldCount = ((int)scoreNum / 100);
        int smallGoldCount = ((int)scoreNum % 100) / 10;
        int silderGoldCount = ((int)scoreNum % 100) % 10;

        DropAward(bigGoldCount, GoldType.BigGold);
        DropAward(smallGoldCount, GoldType.SmallGold);
        DropAward(silderGoldCount, GoldType.SliverGold);
    }

    public virtual void DoDead()
    {
        isAlive = false;
        Destroy(gameObject);
    }

    public virtual void ColliderEffect(bool needEffect = true)
    {

    }

    public void DoAttack()
    {
    }

    public void ResetHpStatus()
    {

        // Bar width is the fraction of health left: curHp 30 of Hp 120 sets the x scale to 0.25.
        // The NaN check skips the update when curHp is not a number.
        if (hpBar != null && !float.IsNaN(curHp))
        {
            Vector3 temp = hpBar.localScale;
            temp.x = curHp / Hp;
            hpBar.localScale = temp;
            // With isShowHp false the bar is shown only for a while: this restarts the hpLeftTime
            // countdown that RefreshHpStatus uses to hide it.
            if (!isShowHp)
            {
                _currentHpLeftTime = hpLeftTime;
                hpBar.parent.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// 受伤函数
    /// </summary>
    /// <param name="damage">受击伤害量</param>
    public virtual void DoHurt(float damage, bool isShowScore = true)
    {
        //chenge color, then start recover
        render.color = Color.black;
        render.color = new Color(1f, 0, 0, 0.5f);

        // Dealt damage is randomised around the input and floored, so damage 50 gives a value from
        // 45 to 55; curHp is then clamped into [0, Hp].
        float showDamage = Mathf.Floor(UnityEngine.Random.Range(damage - 5, damage + 5));
        curHp = Mathf.Clamp(curHp - showDamage, 0, Hp); ;
        
        // 加分
        if (isShowScore&&curHp == 0)
        {

            float defaultScore = this.Hp / goldConvertNum;
            DoGetScore(defaultScore);
        }
        lastHp = curHp;
        // A text effect from the manager shows the dealt damage at the Head node, or at the entity
        // itself when Init found no Head.
        GameObject damageEntity = manager.ProduceEntity(EntityType.EffectText);
        TextEffect damageText = damageEntity.GetComponent<TextEffect>();

        damageText.DataInit(head.transform.position, showDamage, TextType.SelfDropBlood);

        ResetHpStatus();
        DoHurtEffect();
        //die!
        if (curHp > 0)
        {
            StartCoroutine(Recover());
        }
        else
        {
            lifeCount--;
            if (lifeCount <= 0)
            {
                curHp = 0;
                isAlive = false;
                DoDead();
            }
            else
            {
                curHp = Hp;
                DoResurgenceAvoidence();
            }

        }
    }

    public virtual void DoResurgenceAvoidence()
    {

    }

    IEnumerator Recover()
    {
        yield return new WaitForSeconds(0.3f);
        render.color = originalColor;
    }



    /// <summary>
    /// Init runs in Awake so that manager and components exist before Start calls OnEnter, which
    /// reads the manager's difficulty.
    /// </summary>
    void Awake()
    {
        Init();
    }

    void Start()
    {
        OnEnter();
    }

    public virtual void OnEnter()
    {
        RefreshEntityBaseInfo();
        isActive = true;
    }
    /// <summary>
    /// 初始化函数
    /// </summary>
    public virtual void Init()
    {

        // Requires a SpriteRenderer on the same object.
        render = transform.GetComponent<SpriteRenderer>();
        render.color = new Color32(255, 255, 255, 255);
        originalColor = render.color;

        // GameRefresh moves the entity only when speed is non-zero at Init time.
        isNeedMove = !speed.Equals(Vector3.zero);

        // Falls back to the entity transform when there is no child named Head, so the damage text
        // always has an anchor.
        head = transform.Find("Head");
        head = (head == null) ? transform : head;

        hpBar = transform.Find("HpRoot/Hp");

        if (hpBar != null)
        {
            hpBar.transform.localScale = Vector3.one;
        }

        boxCollider = transform.GetComponent<BoxCollider2D>();
        // Defaults are recorded only while still zero, so a later Init through InitData keeps the
        // first unscaled values.
        if (defaultHp == 0) defaultHp = Hp;
        if (defaultDamage == 0) defaultDamage = damage;

        entityId = entityStaticId++;

        manager = MonoSingleton<GameManager>.Instance();
    }



    /// <summary>
    /// Re-runs initialisation and difficulty scaling outside the Awake/Start path, then hides the
    /// health-bar root.
    /// </summary>
    public void InitData()
    {
        Init();
        OnEnter();
        if (hpBar != null)
        {
            hpBar.parent.gameObject.SetActive(false);
        }

    }

    public virtual void RefreshEntityBaseInfo()
    {
        // Stats scale linearly from difficulty 1: defaultHp 100, hpCoefficient 10 and degree 5
        // give Hp 140 and score 14; defaultDamage 50 with damageCoefficient 5 gives damage 50 + 4
        // × 10 = 90.
        Hp = Mathf.Floor(defaultHp + (manager.gameHardDegree - 1) * hpCoefficient);
        curHp = Hp;
        lastHp = curHp;
        score = Mathf.Floor(Hp / 10f);
        damage = Mathf.Floor(defaultDamage + (manager.gameHardDegree - 1) * (defaultDamage / damageCoefficient));
    }
}
