/*
 * Runs the main menu. Start positions the root, assigns sprites by key to the buttons, wires their
 * clicks, hides the ChooseRole panel and registers for the Ads event. The free award button plays
 * an ad and opens a reward panel on success. It is disabled while the ad runs, and its
 * interactable state is refreshed from AdsManager whenever the Ads event fires, for example after
 * HomeUI closes Help. Start and Continue both open the ChooseRole panel and differ only in the
 * GameManager.gameHardDegree they set first. The level-up, item and shop buttons load prefabs
 * through UIManager.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class MainUI : MonoBehaviour,EventReceiver.IEventReceiver
{

    public static MainUI Instance { get; private set; }
    public ChooseUi _chooseUi;//选择界面UI

    #region  public

    public GameObject endlessModeLock_CN; //解锁界面铭文行国语
    public GameObject endlessModeLock_EN;//解锁界面铭文行英语

    public GameObject endlessModeTip;

    public GameObject copyRight;
    public Image logo;
    public Image freeAwarkButton;
    public Image levelUpButton;
    public Image itemShop;
    public Image shopButton;
    public Image continueButton;
    public Image startButton;
    public Text startBtn_Text;
    public Image tip;

    public GameObject root;
    public Button exit;

    #endregion

    void Start()
    {
        // Shifts the root 50 units right whenever IsIphoneXDevice returns false, and leaves it at
        // 0 when it returns true.
        root.GetComponent<RectTransform>().anchoredPosition = new Vector3((!MonoSingleton<GameManager>.Instance().IsIphoneXDevice()) ? 50 : 0, 0, 0);
        // The first MainUI to start keeps the static Instance; later ones do not replace it.
        if (Instance == null)
        {
            Instance = this;
        }

        MonoSingleton<GameManager>.Instance().SetImageSprite(logo, "Image_00007", true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(freeAwarkButton, "Image_00008", true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(levelUpButton, "Image_00009", true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(itemShop, "Image_00010", true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(shopButton, "Image_00011", true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(continueButton, "Image_00012", true);

        MonoSingleton<GameManager>.Instance().SetImageSprite(startButton, "Image_00059", true);
        MonoSingleton<GameManager>.Instance().SetImageSprite(tip, "Image_00047", true);


        levelUpButton.GetComponent<Button>().onClick.AddListener(LevelUpButton);
        Button freeAwarkBtn = freeAwarkButton.GetComponent<Button>();
        freeAwarkBtn.onClick.AddListener(ClickFreeAward);
        itemShop.GetComponent<Button>().onClick.AddListener(ItemUpButton);
        shopButton.GetComponent<Button>().onClick.AddListener(ShopButton);
        continueButton.GetComponent<Button>().onClick.AddListener(ClickContinueBtn);

        //监听广告刷新
        EventDispatcher.RegisterEventHandler(this, EventMessageType.Ads, RefrehAD);

        // _chooseUi is filled from the scene only when Canvas/ChooseRole exists. Otherwise it
        // keeps whatever the Inspector assigned, which StartGame and ClickContinueBtn then use.
        if (GameObject.Find("Canvas/ChooseRole")!=null)
        {
            _chooseUi = GameObject.Find("Canvas/ChooseRole").GetComponent<ChooseUi>();
            _chooseUi.gameObject.SetActive(false);

        }
        endlessModeLock_CN.SetActive(false);
        endlessModeLock_EN.SetActive(false);

        if(copyRight && MonoSingleton<GameManager>.Instance().CurLanguageID != 0)
        {
            copyRight.SetActive(false);
        }

        // GetInt returns 0 for a missing key, so Continue stays hidden until a nonzero
        // MaxHardDegree has been saved.
        continueButton.gameObject.SetActive(PlayerPrefs.GetInt("MaxHardDegree") != 0);

        exit.onClick.AddListener(ExitApplicationo);
    }

    #region private method
    void RefrehAD(BaseEventParameters msg)
    {
        // Guards against the event arriving when the button reference is gone, for example after
        // its object was destroyed.
        if (freeAwarkButton == null)
        {
            return;
        }
        Debug.Log("*************刷新广告*****************");
        freeAwarkButton.GetComponent<Button>().interactable = AdsManager.instance.IsAvailable();
    }

    /// <summary>
    /// Formats seconds as minutes:seconds with a "0" in front of the minutes, so 125 gives minutes
    /// 2 and seconds 5, which is "02:05". Negative input first gets strengthTime added. If it is
    /// still negative, the text holds a minus sign and "--:--" is returned: -30 with a strengthTime
    /// of 10 gives -20 seconds.
    /// </summary>
    private string SecondConvertToMin(double time)
    {
        if (time < 0)
        {
            time += UserManager.instance.strengthTime;
        }
        string timeText = "0";
        int minutes = ((int)time) / 60;
        timeText += minutes.ToString() + ":";
        int seconds = (int)(time - minutes * 60);
        if (seconds == 0)
        {
            timeText += "00";
        }
        else
        {
            if (seconds < 10)
            {
                timeText += "0";
            }
            timeText += seconds.ToString();
        }
        if (timeText.Contains("-"))
        {
            return "--:--";
        }
        return timeText;
    }

    #endregion

    #region  public method 公开方法

    /// <summary>
    /// 开始游戏
    /// </summary>
    public void StartGame()
    {
        MonoSingleton<AudioManager>.Instance().PlayOpenEndlessMode();
        _chooseUi.gameObject.SetActive(true);
        // Start always begins at difficulty 1, while ClickContinueBtn resumes from the saved
        // MaxHardDegree.
        MonoSingleton<GameManager>.Instance().gameHardDegree = 1;
    }

    void HideEndlessModeTip()
    {
        endlessModeTip.SetActive(false);
    }

    #endregion

    public void TestClearAllData()
    {
        PlayerPrefs.DeleteAll();
        Application.Quit();
    }

    public void ClickFreeAward()
    {
        MonoSingleton<AudioManager>.Instance().PlayOpenEndlessMode();

        // Stays disabled until the ad callback runs, so another tap does not start a second ad
        // meanwhile.
        freeAwarkButton.GetComponent<Button>().interactable = false;
      
        AdsManager.instance.PlayAds((AdsManager.PlayResult result) =>
        {
            Debug.Log("播放广告结果 ===》" + result);
            // Only Success opens the reward panel and only Failed shows the no-ads tip. Any other
            // result just re-enables the button below.
            if (result == AdsManager.PlayResult.Success)
            {
                RewardPanel _rewardPanel = MonoSingleton<UIManager>.Instance().CreateUI<RewardPanel>("Prefabs/UI/RewardtPanel");
            }
            if (result == AdsManager.PlayResult.Failed)
            {
                NoAdsTip.Create(MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00035"),0.8f);
            }
            freeAwarkButton.GetComponent<Button>().interactable = true;
        });
    }

    public void ClickContinueBtn()
    {
        MonoSingleton<GameManager>.Instance().gameHardDegree = PlayerPrefs.GetInt("MaxHardDegree");
        MonoSingleton<AudioManager>.Instance().PlayOpenEndlessMode();
            _chooseUi.gameObject.SetActive(true);
    }

    void LevelUpButton()
    {
        MonoSingleton<AudioManager>.Instance().PlayOpenEndlessMode();
        MonoSingleton<UIManager>.Instance().CreateUI("Prefabs/UI/Upgrade");
    }


    void ItemUpButton()
    {
        MonoSingleton<AudioManager>.Instance().PlayOpenEndlessMode();
        MonoSingleton<UIManager>.Instance().CreateUI("Prefabs/UI/PropShop");
    }

    void ShopButton()
    {
        MonoSingleton<AudioManager>.Instance().PlayOpenEndlessMode();
        MonoSingleton<UIManager>.Instance().CreateUI("Prefabs/UI/CoinShop");
    }

    void ExitApplicationo()
    {
        SDKManager.Instance.Exit();
    }

}
