/*
 * Drives the home screen. On start it makes sure one GameManager object and one AudioManager
 * object exist, starts the login music, and reopens the ChooseLevel panel when
 * GameManager.isFromMap is set in HomeScene. Help and ChooseLevel are child panels found by name
 * under this transform. ShowUI and CloseUI open and close them with a 0.3 second DOTween scale
 * animation, while the public button handlers add a sound and pick the panel. CloseChooseLevel
 * clears isFromMap so the next Start does not reopen the panel. CloseHelp fires the Ads event that
 * MainUI listens to.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HomeUI : MonoBehaviour {

    static string UI_Help = "Help";
    public static DlgConfirm dlgConfirm;

    public Image help;

    public System.Action<int> OnDialogClose;

    void Start()
    {
        // Help starts at zero scale so that ShowUI's tween grows it from nothing.
        RectTransform uiHelpRect = transform.Find(UI_Help).GetComponent<RectTransform>();
        uiHelpRect.localScale = Vector3.zero;
        // Managers are looked up by object name, so the instances created below are renamed to
        // drop the "(Clone)" suffix that Instantiate adds. Without the rename, a later load of
        // this scene would not find them and would create another copy.
        if (!GameObject.Find("GameManager"))
        {
            var gameManagerPrefab = Resources.Load("Prefabs/Managers/GameManager") as GameObject;
            var manager = Instantiate(gameManagerPrefab);
            manager.transform.SetParent(null,false);
            manager.name = "GameManager";
        }

        if (!GameObject.Find("AudioManager"))
        {
            var audioManagerPrefab = Resources.Load("Prefabs/Managers/AudioManager") as GameObject;
            var Audiomanager = Instantiate(audioManagerPrefab);
            Audiomanager.transform.SetParent(null, false);
            Audiomanager.name = "AudioManager";
        }
        MonoSingleton<AudioManager>.Instance().PlayBackGroundMusic("MU_login");
        if (MonoSingleton<GameManager>.Instance().isFromMap)
        {
            if (SceneManager.GetActiveScene().name == "HomeScene")
            {
                ShowChooseLevel();
            }
        }

        MonoSingleton<GameManager>.Instance().SetImageSprite(help, "Image_00019", false);
    }

    void ShowUI(string name)
    {
        Transform ui = transform.Find(name);
        Vector3 scale = Vector3.one;
        if (name == UI_Help)
        {
            float width = Screen.width;
            float height = Screen.height;
            // Either orientation counts. On a 2436x1125 screen the ratio is about 2.17, above 1.9,
            // so Help opens at 0.9 height. On 1920x1080 the ratio is 1.78, so it opens at full
            // scale.
            if (height / width > 1.9f || width / height > 1.9f)
            {
                scale = new Vector3(1f, 0.9f, 1f);
            }
        }

        ui.GetComponent<RectTransform>().DOScale(scale, 0.3f);
        ui.gameObject.SetActive(true);
    }

    void CloseUI(string name)
    {
        Transform ui = transform.Find(name);
        // The panel is deactivated only in OnComplete, after the shrink has finished, so the
        // closing animation stays visible.
        ui.GetComponent<RectTransform>().DOScale(Vector3.zero, 0.3f).OnComplete(() =>
        {
            ui.gameObject.SetActive(false);
        });
    }

    public void ShowHelp()
    {
        MonoSingleton<AudioManager>.Instance().PlayEffect("SE_pause");
        ShowUI(UI_Help);
    }

    public void CloseHelp()
    {
        EventDispatcher.FireEventHandler(EventMessageType.Ads,null);
        MonoSingleton<AudioManager>.Instance().PlayClose();
        CloseUI(UI_Help);
    }
    public void ShowHighScore()
    {
        MonoSingleton<AudioManager>.Instance().PlayOpenFourRightBtn();
        GPGManager.ViewRank();
    }

    public void ShowOldHighScore()
    {
        MonoSingleton<AudioManager>.Instance().PlayEffect("SE_pause");
    }

    public void CloseHighScore()
    {
        MonoSingleton<AudioManager>.Instance().PlayEffect("SE_pause");
    }

    public void ShowPropShop()
    {

        MonoSingleton<AudioManager>.Instance().PlayOpenFourRightBtn();
    }

    public void ClosePropShop()
    {

        MonoSingleton<AudioManager>.Instance().PlayClose();
    }

    public void ShowLevelUp2()
    {
        MonoSingleton<AudioManager>.Instance().PlayEffect("SE_pause");
        MonoSingleton<UIManager>.Instance().CreateUI("Prefabs/UI/Upgrade");

    }

    public void ShowCoinShop()
    {
        MonoSingleton<UIManager>.Instance().LoadBuyColdShop();
    }

    public void ShowGetCoin()
    {
        MonoSingleton<AudioManager>.Instance().OnButtonAudioPlay();
        DialogGetCoin.Create();
    }

    public void ShowChooseLevel2()
    {
        MonoSingleton<AudioManager>.Instance().PlayOpenEndlessMode();
        ShowChooseLevel();
    }

    public void ShowChooseLevel()
    {
        ShowUI("ChooseLevel");
    }

    public void CloseChooseLevel()
    {
        MonoSingleton<AudioManager>.Instance().PlayCloseEndlessMode();
        // Cleared here so that Start, on the next load of HomeScene, does not reopen this panel.
        MonoSingleton<GameManager>.Instance().isFromMap = false;
        CloseUI("ChooseLevel");
        if (OnDialogClose != null)
        {
            OnDialogClose(0);
        }

    }

    #region  Public Method

    /// <summary>
    /// 购买体力
    /// </summary>
    public void BuyStrength()
    {
        MonoSingleton<AudioManager>.Instance().PlayBuyStrength();
        MonoSingleton<UIManager>.Instance().LoadBuyColdShop();
    }

    #endregion
}
