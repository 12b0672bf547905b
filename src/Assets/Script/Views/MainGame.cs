using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class MainGame : BaseLayer
{
    private MainGameController _controller;
    public Vector3 origanPosition;
    public Vector3 moveSpeed = new Vector3(1f, 1f, 1f);
    public float screenMoveDistance = -1336f;
    private Camera _mainCamera;
    public RoleController runPlayer;
    public Text gainScore;
    public Image bossHp;
    public Image roleHp;
    public Image magnetProgress;
    public Image invincibleProgress;
    private bool canCountDown = true;
    private float invincibleNum;

    public Text invincibleText;
    public Text roleLv;
    public Text lifeNumText;
    public Text gainDiamond;

    private float tempTime;

    public Image bossHead;
    public GameObject bossRoot;

    public Transform road;

    public Text currentLevel;

    public bool isAutoFire = false;
    private Animator _timeLeftAnimator;

    private bool hasResurgence = false;

    public GameObject resurgencePanel;
    public GameObject topPanel;
    public MonsterCreator creator;

    public BGChangeController bgChangeController;

    private AudioManager _audioManager;
    public AudioClip GameBgMusic;
    public AudioClip FuhuoBgMusic;
    public AudioClip GameSettleMusic;
    public Animator goldAnimator;
    public Animator diamondAnimator;
    private float fireTime = 0.2f;
    private float currentFireTime = 0.2f;
    private float lastTimeScale;

    public Animator fuhuoAnimator;

    public Button gunBtn;
    public Image gunBtn_Img;

    public Button invincibleBtn;
    public Image invincibleBtn_Img;

    public float tongjiGameTotalTime;
    public float tongjiXuMingCost;

    public bool buttonEnable = true;

    public Transform rolebirthPoint;

    public Text currentHp;
    public Text bossPercentage;

    public RectTransform jumpRoot;
    public Transform topUI;

    public Transform borderTarget;

    public Transform goldCollect;

    public GameObject[] roads;

    public void GameGoOn()
    {

        _timeLeftAnimator.gameObject.SetActive(true);
        _timeLeftAnimator.SetBool("isShow", true);
        Time.timeScale = manager.gameTimeScale;

    }

    private bool _isDirectOpenLevelUpView = false;

    public Text diamondBuyCost;
    public Button Btn_ResurgenceUp;

    public void OnLevelUpClick()
    {
        if (manager.IsGameOn)
        {
            OnAttackUp();
            PauseGame();
        }
        lastDiamondNum = UserManager.instance.coin;
        lastTimeScale = Time.timeScale;
        MonoSingleton<AudioManager>.Instance().PlayOpenEndlessMode();
        _isDirectOpenLevelUpView = true;
    }

    public void BackGroundChange(bool isAward)
    {
        manager.IsGameOn = false;
        DoChangeBackGround(isAward);
    }

    public void ResetMainSpeed()
    {
        Time.timeScale = lastTimeScale;
        canCountDown = true;
    }

    public void DiamondBuyLife()
    {
        if (UserManager.instance.ReviveInGame(buyFuhuoNum + 1))
        {
            MonoSingleton<AudioManager>.Instance().PlayRoleLevelUp();
            resurgencePanel.SetActive(false);
            buyFuhuoNum++;
            tongjiXuMingCost += GameRule.GetRevivePrice(buyFuhuoNum);
            runPlayer.RoleRebirth();
            GameGoOn();

            if (GameBgMusic != null)
            {
                _audioManager.PlayBackGroundMusic(GameBgMusic);
            }
            bgChangeController.PauseBgChange(false);

            invincibleNum = UserManager.instance.GetRoleInfo(manager.roleType).uniqueSkill;
            invincibleText.text = invincibleNum.ToString();

            resurgenceCount--;
            InvincibleState();
        }
        else
        {
            MonoSingleton<AudioManager>.Instance().OnButtonAudioPlay();
            fuhuoAnimator.enabled = false;
            DialogGetCoin.Create();
        }
    }

    private void DoChangeBackGround(bool isAward)
    {
        _controller.CreateNewBackGroundScene(isAward);
        manager.IsGameOn = true;
    }

    public void BgChange()
    {
        MonoSingleton<GameManager>.Instance().controller.BackGroundChange(false);
    }

    public void StartBgChange()
    {
        bgChangeController.GameChangeStart();
    }

    public void PauseBtnOnCLick()
    {
        if (manager.IsGameOn)
        {
            OnAttackUp();
            lastDiamondNum = UserManager.instance.coin;
            _audioManager.PlayEffect("SE_pause");
            MonoSingleton<UIManager>.Instance().CreateUI("Prefabs/UI/PausePanel");
            lastTimeScale = Time.timeScale;
            PauseGame();
            MonsterState(true);
        }
    }

    public void GamePause(BaseEventParameters msg)
    {
        PauseBtnOnCLick();
    }

    public void MonsterState(bool isPause)
    {
        Monster[] monsters = road.GetComponentsInChildren<Monster>();
        for (int i = 0; i < monsters.Length; i++)
        {
            if (isPause)
            {
                monsters[i].MonsterPause();
            }
            else
            {
                monsters[i].MonsterContinue();
            }
        }
    }

    private void PauseGame()
    {
        OnAttackUp();
        canCountDown = false;
        runPlayer.RoleControllPause();
        manager.IsGameOn = false;
        if (!manager.isFromMap)
        {
            bgChangeController.PauseBgChange(true);
        }

        if (_controller.currentMonster != null)
        {
            _controller.currentMonster.MonsterPause();
        }
    }

    public void GameGoOnClick()
    {
        _audioManager.OnButtonAudioPlay();
        GameGoOn();

    }

    public void GameRestart()
    {
        _audioManager.OnButtonAudioPlay();
        Time.timeScale = manager.gameTimeScale;
        manager.SceneChange(Common.SceneType.GameScene);
    }

    public void GameExitOnClick()
    {
        _audioManager.OnButtonAudioPlay();
        _controller.SceneExit();
        Time.timeScale = manager.gameTimeScale;
        manager.SceneChange(Common.SceneType.HomeScene);
        manager.isInGaming = false;
    }

    public void InfoButtonOnClick()
    {
        _audioManager.OnButtonAudioPlay();
    }

    public void SetMusicStatus(bool enable)
    {
        _audioManager.OnButtonAudioPlay();
    }

    public override void OnDataInitialize()
    {
        if (!GameObject.Find("GameManager"))
        {
            var prefab = Resources.Load("Prefabs/Managers/GameManager") as GameObject;
            GameObject go = Instantiate(prefab);
            go.transform.SetParent(null, false);
            go.name = "GameManager";
        }

        if (!GameObject.Find("AudioManager"))
        {
            var prefab = Resources.Load("Prefabs/Managers/AudioManager") as GameObject;
            GameObject go = Instantiate(prefab);
            go.transform.SetParent(null, false);
            go.name = "AudioManager";
        }

        base.OnDataInitialize();
        EventDispatcher.RegisterEventHandler(this, EventMessageType.GoldChange, RefreshGoldInfo);
        EventDispatcher.RegisterEventHandler(this, EventMessageType.PlayerHpChange, RefreshSelfHp);
        EventDispatcher.RegisterEventHandler(this, EventMessageType.BossHpChange, RefreshBossHp);
        EventDispatcher.RegisterEventHandler(this, EventMessageType.MagnetCatch, RoleCatchMagnet);
        EventDispatcher.RegisterEventHandler(this, EventMessageType.HpAdd, RoleHpAdd);
        EventDispatcher.RegisterEventHandler(this, EventMessageType.DiamondAdd, DiamondAdd);
        EventDispatcher.RegisterEventHandler(this, EventMessageType.Invincible, InvincibleAdd);
        EventDispatcher.RegisterEventHandler(this, EventMessageType.AddScore, PropAddScore);
        EventDispatcher.RegisterEventHandler(this, EventMessageType.GameResult, ShowResurgence);
        EventDispatcher.RegisterEventHandler(this, EventMessageType.AriseRoleStatus, AriseRoleEffect);
        EventDispatcher.RegisterEventHandler(this, EventMessageType.DoubleGold, DoubleGold);
        EventDispatcher.RegisterEventHandler(this, EventMessageType.RefreshRevive, RefreshRevive);
        EventDispatcher.RegisterEventHandler(this, EventMessageType.GamePause, GamePause);
        jumpRoot.anchoredPosition = new Vector3(manager.IsIphoneXDevice() ? 50 : 0, 0, 0);

       
        int roleIndex = (int) manager.roleType;

        GameObject rolePrefab = Resources.Load($"Prefabs/Roles/Role{roleIndex}") as GameObject;
        role = Instantiate(rolePrefab);
        role.transform.SetParent(null, false);
        role.transform.position = new Vector3(0, 300, 0);
        role.GetComponent<Rigidbody2D>().simulated = false;
        runPlayer = role.GetComponent<RoleController>();

        GameObject tempRolePrefab = Resources.Load($"Prefabs/TempRoles/TempRole{roleIndex}") as GameObject;
        roleTemp = Instantiate(tempRolePrefab);
        roleTemp.transform.SetParent(null, false);
        TempRole temp = roleTemp.GetComponent<TempRole>();
        temp.role = runPlayer;
        runPlayer.tempRole = temp;

        _controller = new MainGameController(this);

        lastDiamondNum = UserManager.instance.coin;

        resurgenceCount = MonoSingleton<GameManager>.Instance().resurgenceCount;
        manager.isInGaming = true;
    }


    private void NextAnimation()
    {
        Invoke("ResetAni", 0.05f);
        if (index > 13)
        {
            role.transform.SetParent(rolebirthPoint, false);
            role.transform.localPosition = Vector3.zero;
            roleTemp.GetComponent<TempRole>().SetGameStart();
            role.GetComponent<Animator>().SetInteger("AniState", 1);
            role.GetComponent<Rigidbody2D>().simulated = true;
            return;
        }
        role.GetComponent<Animator>().SetInteger("AniState", index);

        AnimatorClipInfo[] clipInfos = role.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0);
        AnimationClip clip = clipInfos[0].clip;
        index++;
        Invoke("NextAnimation", clip.length / 6f + 0.05f);
    }

    private void ResetAni()
    {
        role.GetComponent<Animator>().SetInteger("AniState", 1);
    }

    private int index = 0;

    GameObject role;
    public GameObject roleTemp;

    private int currentRoleLv;
    private int lastDiamondNum;
    private uint resurgenceCount;

    public GameObject[] bosses;
    public GameObject[] roleImages;

    public void OnDialogClose(int args)
    {
        //提升英雄战斗力
        RoleInfo roleInfo = UserManager.instance.GetRoleInfo(manager.roleType);

        if (roleInfo.level > currentRoleLv)
        {
            currentRoleLv = roleInfo.level;
            RoleLevelUp();
        }
        else
        {
            if (resurgencePanel && resurgencePanel.activeSelf && UserManager.instance.coin != lastDiamondNum)
            {
                fuhuoAnimator.enabled = true;
                if (UserManager.instance.coin > lastDiamondNum)
                {
                    diamondBuyCost.color = Color.white;
                }
            }

            fuhuoAnimator.enabled = true;
        }

        if (args == 1 && _isDirectOpenLevelUpView)
        {
            _isDirectOpenLevelUpView = false;
            runPlayer.animator.enabled = true;
            GameGoOn();
        }
    }

    public override void OnViewExit()
    {
        base.OnViewExit();
    }

    public override void OnViewInit()
    {
        base.OnViewInit();
        tongjiGameTotalTime = Time.realtimeSinceStartup;

        _mainCamera = Camera.main;



        GameObject background = GameObject.Find("BackGround");

        screenMoveDistance *= Common.StaticConfig.screenScale;
        magnetProgress.fillAmount = 0;
        invincibleProgress.fillAmount = 0;
        runPlayer.invincibleImage = invincibleProgress;
        runPlayer.mainGame = this;
        runPlayer.selfHpImage = roleHp;
        runPlayer.magnetImage = magnetProgress;
        runPlayer.lifeNumText = lifeNumText;


        lifeNumText.text = MonoSingleton<GameManager>.Instance().baseLifeNum.ToString();


        invincibleNum = UserManager.instance.GetRoleInfo(manager.roleType).uniqueSkill;
        invincibleText.text = invincibleNum.ToString();

        _timeLeftAnimator = GameObject.Find("TimeLeft").GetComponent<Animator>();

        manager.IsGameOn = false;

        if (!manager.isFromMap)
        {
            bgChangeController.gameObject.SetActive(false);

        }
        _audioManager = MonoSingleton<AudioManager>.Instance();

        _audioManager.PlayBackGroundMusic(GameBgMusic);

        lastTimeScale = manager.gameTimeScale;

        currentRoleLv = UserManager.instance.GetRoleInfo(manager.roleType).level;
        roleLv.text = currentRoleLv.ToString();

        Gun.isInvincible = false;

        currentLevel.text = manager.gameHardDegree.ToString();

        roleImages[(int) manager.roleType].SetActive(true);
        manager.startBgIndex = (int) manager.roleType;
        _controller.CreateNewBackGroundScene(true);

        Invoke("NextAnimation", 0f);
        

    }

    public void PromoteRoleDamage(float num)
    {
    }

    public void RoleLevelUp()
    {
        invincibleNum = UserManager.instance.GetRoleInfo(manager.roleType).uniqueSkill;
        invincibleText.text = invincibleNum.ToString();

        currentRoleLv = UserManager.instance.GetRoleInfo(manager.roleType).level;
        roleLv.text = currentRoleLv.ToString();

        invincibleNum = UserManager.instance.GetRoleInfo(manager.roleType).uniqueSkill;

        runPlayer.RefreshRoleInfo();
    }

    public override void OnViewRefresh()
    {
        base.OnViewRefresh();
    }

    public bool NeedResetMap(Vector3 position)
    {
        return _mainCamera.WorldToScreenPoint(position).x < screenMoveDistance;
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            OnAttackDown();
        }

        if (Input.GetKeyUp(KeyCode.A))
        {
            OnAttackUp();
        }

        if (Input.GetKeyDown(KeyCode.L))
        {
            OnJumpClick();
        }

        if (Input.GetKeyDown(KeyCode.Q))
        {
            OnInvincibleClick();
        }

        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            runPlayer.ChangeWeapons(Common.GunType.BaseGun);
        }

        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            runPlayer.ChangeWeapons(Common.GunType.ProjectileGun);
        }

        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            runPlayer.ChangeWeapons(Common.GunType.IonGun);
        }

        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            runPlayer.ChangeWeapons(Common.GunType.ScatterGun);
        }


        if (Input.GetKeyDown(KeyCode.P))
        {
            UnityEngine.Debug.Log("*********************游戏暂停*********************");
            PauseBtnOnCLick();
        }

        if (Input.GetKeyDown(KeyCode.C))
        {
            UnityEngine.Debug.Log("*********************游戏继续*********************");
            GameGoOnClick();
        }

#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UnityEngine.Debug.Log("***********************清除数据**********************************");
            PlayerPrefs.DeleteAll();
        }
#endif

        if (manager.IsGameOn)
        {
            _controller.GameUpdate(Time.deltaTime);
        }

        if (manager.IsGameOn && (isFire || isAutoFire))
        {
            if (currentFireTime >= 0)
            {
                currentFireTime -= Time.deltaTime;
                if (currentFireTime <= 0)
                {
                    runPlayer.DoAttack();
                    currentFireTime += fireTime;
                }
            }
        }
    }

    /// <summary>
    /// 游戏时间转换
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    string ConvertToTime(float time)
    {
        string timeStr = "0";
        
        int minute = (int) time / 60;
        timeStr += minute.ToString()+":";
        
        int second = (int)(time - minute*60);
        if (second == 0)
        {
            timeStr += "00";
        }
        else
        {
            if (second < 10)
            {
                timeStr += "0";
            }

            timeStr += second.ToString();
        }

        return timeStr;
    }

    public void OnJumpClick()
    {
        if (manager.IsGameOn)
        {
            runPlayer.DoJump();
        }
    }
    public bool isFire = false;

    public Text memory;
    public Button fuhuoBtn;
    public int buyFuhuoNum;

    public void OnAttackDown()
    {
        if (manager.IsGameOn)
        {
            if (!isAutoFire)
            {
                currentFireTime = fireTime;
                runPlayer.DoAttack();
            }

            isFire = true;
        }
    }

    public void OnAttackUp()
    {
        if (manager.IsGameOn)
        {
            isFire = false;
            currentFireTime = fireTime;
            runPlayer.DoAttackDone();
        }
    }

    public void AddGoldIcon(int addNum)
    {
    }

    public void OnInvincibleClick()
    {
        if (manager.IsGameOn)
        {
            if (!runPlayer.isInvincible && invincibleNum > 0)
            {
                runPlayer.SetInvincibleStatus(true, Common.StaticConfig.InvincibleTime);
                invincibleNum--;
                isAutoFire = true;
                invincibleText.text = invincibleNum.ToString();
            }
        }
    }

    public void OnContinueAttackStart()
    {
        runPlayer.ChangeRoleStatus(Common.RoleStatus.ContinueAttack, false);
    }

    public void OnContinueAttackEnd()
    {
        runPlayer.ChangeRoleStatus(Common.RoleStatus.Run, false);
    }

    public void RefreshGoldInfo(BaseEventParameters msg)
    {
        FloatEventParameters goldEvent = (FloatEventParameters) msg;
        _controller.AddScore(goldEvent.num);
        goldAnimator.SetBool("isFire", true);
    }

    public void RefreshSelfHp(BaseEventParameters msg)
    {
        FloatEventParameters hpEvent = (FloatEventParameters) msg;
        roleHp.fillAmount = hpEvent.num;
        SetHp(runPlayer.curHp, runPlayer.Hp);
    }

    public void RefreshBossHp(BaseEventParameters msg)
    {
        FloatEventParameters hpEvent = (FloatEventParameters) msg;
        bossHp.fillAmount = hpEvent.num;
        bossPercentage.text = Mathf.Ceil(hpEvent.num * 100)+"%";
    }

    public void RoleCatchMagnet(BaseEventParameters msg)
    {
        FloatEventParameters magnetEvent = (FloatEventParameters) msg;
        runPlayer.StartmagnetEffect(magnetEvent.num);
    }

    public void RoleHpAdd(BaseEventParameters msg)
    {
        FloatEventParameters hpEvent = (FloatEventParameters) msg;
        runPlayer.AddHp(hpEvent.num);
    }

    public void DiamondAdd(BaseEventParameters msg)
    {
        FloatEventParameters gameEvent = (FloatEventParameters) msg;
        _controller.AddDiamond((int) gameEvent.num);
        diamondAnimator.SetBool("isFire", true);
    }

    public void InvincibleAdd(BaseEventParameters msg)
    {
        FloatEventParameters invincibleEvent = (FloatEventParameters) msg;
        if (manager.IsGameOn)
        {
            runPlayer.SetInvincibleStatus(true, invincibleEvent.num);
        }
    }

    public void PropAddScore(BaseEventParameters msg)
    {
        FloatEventParameters scoreEvent = (FloatEventParameters) msg;
        AddScore(scoreEvent.num);
    }

    public void OnNextLevelClick()
    {
        if (UserManager.instance.Strength <= 0)
        {
            string mess = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00033");
            DlgAlert.Show(mess);
            return;
        }

        if (manager.levelIndex >= 20)
        {
            string mess = MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00028");
            DlgAlert.Show(mess);
            return;
        }

        _audioManager.PlayOpenEndlessMode();
        manager.levelIndex++;
        UserManager.instance.Strength -= 1;
        manager.SceneChange(Common.SceneType.Level);
    }

    public void RefreshBossInfo(bool isVisible, SpriteRenderer render = null)
    {
        if (isVisible)
        {
            bossRoot.transform.localScale = Vector3.one;
            bossHp.fillAmount = 1;
            bossPercentage.text = "100%";
        }
        else
        {
            if (resurgencePanel.activeSelf && UserManager.instance.coin != lastDiamondNum)
            {
                fuhuoAnimator.enabled = true;
                if (UserManager.instance.coin > lastDiamondNum)
                {
                    diamondBuyCost.color = Color.white;
                }
            }
        }
    }

    public void AddScore(float score)
    {
        _controller.AddScore(score);
    }

    public void AriseRoleEffect(BaseEventParameters msg)
    {
        FloatEventParameters ariseEvent = msg as FloatEventParameters;
        if (ariseEvent != null)
        {
            runPlayer.AriseRoleDamage((Common.GunType) ariseEvent.num);
        }
        else
        {
            runPlayer.AriseRoleDamage(Common.GunType.BaseGun);
        }
    }

    public void DoubleGold(BaseEventParameters msg)
    {
        FloatEventParameters goldEvent = msg as FloatEventParameters;
        if (goldEvent != null) runPlayer.StartDoubleGoldEffect(goldEvent.num);
    }

    public void ShowResurgence(BaseEventParameters msg)
    {
        if (manager.isFromMap)
        {
            Time.timeScale = manager.gameTimeScale;
            Invoke("GameDone", 1f);
        }
        else
        {
            lastDiamondNum = UserManager.instance.coin;
            UnityEngine.Debug.Log("剩余复活次数=============="+ resurgenceCount);
            resurgencePanel.SetActive(resurgenceCount != 0);

            if (resurgenceCount <= 0)
            {
                GameDone();
                return;
            }
            bgChangeController.PauseBgChange(true);

            if (!hasResurgence)
            {
                if (FuhuoBgMusic != null)
                {
                    _audioManager.PlayBackGroundMusic(FuhuoBgMusic);
                }

                hasResurgence = true;
            }

            float revivePrice = GameRule.GetRevivePrice(buyFuhuoNum+1);
            diamondBuyCost.text = revivePrice.ToString();
            if (UserManager.instance.coin < revivePrice)
            {
                diamondBuyCost.color=Color.red;
            }
        }
    }

    public void LevelUpdate()
    {
        MonoSingleton<AudioManager>.Instance().PlayOpenFourRightBtn();
    }

    public void GameDone()
    {
        if (resurgencePanel)
        {
            resurgencePanel.SetActive(false);
        }
        _audioManager.StopBg();
        _controller.ShowResult();
    }

    public void DoResurgence()
    {
        MonoSingleton<AudioManager>.Instance().PlayOpenEndlessMode();

        Btn_ResurgenceUp.interactable = false;
        resurgencePanel.SetActive(false);
        AdsManager.instance.PlayAds(result =>
        {
            switch (result)
            {
                case AdsManager.PlayResult.Success:
                    runPlayer.RoleRebirth();
                    GameGoOn();
                    if (GameBgMusic != null) _audioManager.PlayBackGroundMusic(GameBgMusic);
                    bgChangeController.PauseBgChange(false);
                    invincibleNum = UserManager.instance.GetRoleInfo(manager.roleType).uniqueSkill;
                    invincibleText.text = invincibleNum.ToString();
                    resurgenceCount--;
                    InvincibleState();
                    break;
                case AdsManager.PlayResult.NoReady:
                case AdsManager.PlayResult.Skipped:
                case AdsManager.PlayResult.Failed:
                    UnityEngine.Debug.Log("AdsManager.PlayResult.Failed");
                    resurgencePanel.SetActive(true);
                    break;
            }

            Btn_ResurgenceUp.interactable = true;
        });
    }

    public void RefreshRevive(BaseEventParameters msg)
    {
        fuhuoAnimator.enabled = true;

        float revivePrice = GameRule.GetRevivePrice(buyFuhuoNum+1);
        diamondBuyCost.text = revivePrice.ToString();
        diamondBuyCost.color = UserManager.instance.coin < revivePrice ? Color.red : Color.white;
    }

    public void InvincibleState()
    {
        invincibleBtn.interactable = invincibleNum > 0;
        invincibleBtn_Img.raycastTarget = invincibleNum > 0;
    }

    private void OnDestroy()
    {
        EventDispatcher.UnRegisterEventHandler();
        Object[] destoryObjects = Resources.FindObjectsOfTypeAll(typeof(Object));
        for (int i = 0; i < destoryObjects.Length; i++)
        {
            destoryObjects[i] = null;
        }

        SpriteRenderer[] allRenders = Resources.FindObjectsOfTypeAll<SpriteRenderer>();
        for (int i = 0; i < allRenders.Length; i++)
        {
            allRenders[i] = null;
        }

        role = null;
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    /// <summary>
    /// 设置血量显示
    /// </summary>
    /// <param name="curhp">当前血量</param>
    /// <param name="hp">最大血量</param>
    public void SetHp(float curhp, float hp)
    {
        currentHp.text = runPlayer.curHp + "/" + runPlayer.Hp;
    }
}
