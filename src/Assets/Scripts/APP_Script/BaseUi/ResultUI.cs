/*
 * Shows the end-of-run summary. RefreshResultContent converts the score into gold, fills in the
 * texts and sprites, and stops the run through the controller. The player can then revive, open
 * the upgrade UI, go home or watch an ad. A successful ad starts a two-second count in Update that
 * doubles the shown coin and gold, and GoToHomeScene credits whatever coin and gold hold at that
 * moment to UserManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResultUI : BaseLayer
{
    //结果图
    public Image successText;
    //剩余血量图
    public Image fullHpText;
    //钻石
    public Image coinText;
    //双倍奖励
    public Image doubleUpBtn;
    //额外奖励
    public Image homeUpBtn;
    //晋升
    public Image intensifyBtn;
    //得分图片
    public Image scoreImg;
    //得分
    public Text scoreText;
    //钻石
    public Text diamondText;
    //获得金币
    public Text goldText;

    public float coinLimit = 1;
    //复活道具
    public GameObject resurgence;

    private MainGameController _controller;

    public float costDiamond = 0;

    public GameObject seeAdBtn;

    /// <summary>
    /// Pending rewards: coin is the diamond amount and gold is derived from the score, and both may
    /// be doubled before GoToHomeScene credits them.
    /// </summary>
    int coin;
    int gold;

    [Header("消灭小怪数")]
    //消灭小怪数
    public Text monsterKillCount;  
    [Header("踩死小怪数")]
    //经过关卡数
    public Text levelCount;
    [Header("最大连击数")]
    //最大连击数
    public Text maxComboNum;
    public AudioClip gameResultMusicEffect;

    /// <summary>
    /// Doubling animation state: the elapsed seconds, progress from 0 to 1, the duration, and the
    /// amounts captured when doubling starts.
    /// </summary>
    private float runTime;
    private float percent;
    private float time;
    private bool isDoubleAward = false;
    private int tempCoin;
    private int tempGold;
    public override void OnViewInit()
    {
        base.OnViewInit();
        intensifyBtn.GetComponent<Button>().onClick.AddListener(RoleLevelUp);
    }

    /// <summary>
    /// 刷新游戏结果
    /// </summary>
    /// <param name="score"></param>
    /// <param name="diamondNum"></param>
    /// <param name="enableUseFuHuo"></param>
    /// <param name="controller"></param>
    /// <param name="monsterKilledCount"></param>
    /// <param name="maxComboCount"></param>
    public void RefreshResultContent(float score,int diamondNum,bool enableUseFuHuo, MainGameController controller,int monsterKilledCount, int maxComboCount,int LevelNum)
    {
        if (gameResultMusicEffect != null)
        {
            MonoSingleton<AudioManager>.Instance().PlayEffect(gameResultMusicEffect, 1);
        }
        gameObject.SetActive(true);
        //得到目前最大得分值
        float maxScore = PlayerPrefs.GetFloat(Common.StaticConfig.maxScore, 0);
        //赋值游戏控制器
        _controller = controller;

        // The divisor rounds the difficulty up to the next multiple of ten and is capped at 50, so
        // difficulty 23 gives ceil(2.3)*10 = 30 and a score of 95 yields (int)(95/30) = 3 gold.
        float scorePerGold;
        if (manager.gameHardDegree <= 40)
        {
            scorePerGold = Mathf.Ceil(manager.gameHardDegree / 10f) * 10;
        }
        else
        {
            scorePerGold = 50;
        }
        gold = (int)(score / scorePerGold);
        goldText.text = gold.ToString();
        scoreText.text = score.ToString();
        coin = diamondNum;
        diamondText.text = coin.ToString();
        // Hides the diamond row entirely when no diamonds were collected.
        diamondText.transform.parent.gameObject.SetActive(diamondNum !=0);
        resurgence.SetActive(enableUseFuHuo);
        MonoSingleton<GameManager>.Instance().SetImageSprite(successText, "Image_00002", true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(fullHpText, "Image_00005", true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(coinText, "Image_00006", true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(doubleUpBtn, "Image_00041", true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(homeUpBtn, "Image_00042", true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(intensifyBtn, "Image_00009", true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(scoreImg, "Image_00043", true);
        if (monsterKillCount != null)
        {
            //刷新消灭小怪数
            monsterKillCount.text = monsterKilledCount.ToString();
        }
        if (levelCount != null)
        {
            //刷新踩死小怪数
            levelCount.text = LevelNum.ToString();
        }
        if (maxComboNum != null)
        {
            //刷新最大连击数
            maxComboNum.text = maxComboCount.ToString();
        }
        //停止游戏
        _controller.SceneExit();
        bool isAvailable = AdsManager.instance.IsAvailable();
        // Doubling is offered only when an ad is ready right now.
        doubleUpBtn.GetComponent<Button>().interactable = isAvailable;
    }


    public void GoToHomeScene()
    {
        MonoSingleton<AudioManager>.Instance().PlayOpenEndlessMode();
        // Credits the possibly doubled amounts, so pressing this mid-animation credits the partial
        // values reached so far.
        UserManager.instance.coin += coin;
        UserManager.instance.gold += gold;
        manager.SceneChange(Common.SceneType.HomeScene);
        // Restores the configured time scale after the scene change is requested.
        Time.timeScale = manager.gameTimeScale;
    }
    //使用复活道具
    public void Resurgence()
    {
        MonoSingleton<AudioManager>.Instance().OnButtonAudioPlay();
        // Hides the result panel before reviving so play resumes without it.
        transform.gameObject.SetActive(false);
        _controller.DoResurgence(MonoSingleton<GameManager>.Instance().gameHardDegree);
    }

    public void GoToLookAd()
    {
        MonoSingleton<AudioManager>.Instance().PlayOpenEndlessMode();
        // Disabled up front so the ad cannot be requested again while one is playing.
        doubleUpBtn.GetComponent<Button>().interactable = false;
        AdsManager.instance.PlayAds((result) =>
        {
            if (result == AdsManager.PlayResult.Success)
            {
                diamondText.text = coin.ToString();
                goldText.text = gold.ToString();
                seeAdBtn.GetComponent<Button>().interactable = false;
                // The texts are refreshed with the current values first, and then DoubleAward
                // animates them upward.
                DoubleAward();
                
            }
            else
            {
                // On failure or any other result, seeAdBtn is shown while doubleUpBtn stays
                // disabled.
                seeAdBtn.SetActive(true);
            }
        });
    }

    void RoleLevelUp()
    {
        MonoSingleton<AudioManager>.Instance().PlayOpenEndlessMode();
        MonoSingleton<UIManager>.Instance().CreateUI("Prefabs/UI/Upgrade");
    }

    void DoubleAward()
    {
            // Snapshots the base amounts so Update can scale from them and enlarges both texts
            // while counting, with the sound playing for the same two seconds.
            time = 2;
            diamondText.transform.localScale = Vector3.one*1.2f;
            goldText.transform.localScale = Vector3.one * 1.2f;
            tempCoin = coin;
            tempGold = gold ;
            isDoubleAward = true;
            Audio.PlayByTime("Audios/SE_freeReward_add", time);
    }

    void Update() {
        if(!isDoubleAward)
        {
            return;
        }
        runTime += Time.deltaTime;
        // Each frame the amount is base * (1 + progress), so 15 coins at one second of two shows
        // (int)(15*1.5) = 22 and reaches 30 at the end.
        if (percent < 1)
        {
            percent = runTime / time;
            percent = Mathf.Clamp01(percent);
            coin = (int)(tempCoin * (1 + percent));
            gold = (int)(tempGold * (1 + percent));
            diamondText.text = coin.ToString();
            goldText.text = gold.ToString(); ;
        }
        else
        {
            // Once complete, the texts return to normal size, and this branch keeps running every
            // frame because isDoubleAward stays true.
            diamondText.transform.localScale = Vector3.one;
            goldText.transform.localScale = Vector3.one;
        }
       
    }
}
