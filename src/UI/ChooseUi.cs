/*
 * Role selection panel. It shows each role's level or unlock price from UserManager and refreshes
 * whenever the coin count changes. It unlocks roles when they are affordable or opens the coin
 * dialog otherwise. It starts either the normal game scene or the level scene with the chosen
 * role.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Common;
/// <summary>
/// 角色选择面板
/// </summary>
public class ChooseUi : MonoBehaviour, EventReceiver.IEventReceiver
{
    GameManager _manager;
    public Image title;
    public Image[] roles;
    public Button[] unclokRole;
    public Image tip;
    void OnEnable()
    {
        // InitRolePrice also sets _manager, which the choose methods depend on, so it has to run
        // before any button click.
        InitRolePrice();
        UserManager.instance.onCoinChanged += InitRolePrice;
    }
    void OnDisable()
    {
        UserManager.instance.onCoinChanged -= InitRolePrice;
    }

    void Start()
    {
        for (int i = 0; i < unclokRole.Length; i++)
        {
            // The index is copied on each iteration so each listener keeps its own role; capturing
            // i would give every button the final loop value. Button i unlocks role i+1.
            int roleIndex = i + 1;
            unclokRole[i].onClick.AddListener(() =>
            {
                UnLock((RoleType)roleIndex);
            });
            MonoSingleton<GameManager>.Instance().SetImageSprite(unclokRole[i].GetComponent<Image>(), "Image_00026");
            // Name sprites are keyed by index, so i = 2 gives Image_00062.
            MonoSingleton<GameManager>.Instance().SetImageSprite(unclokRole[i].transform.Find("name").GetComponent<Image>(), "Image_0006" + i);
        }
    }

    /// <summary>
    /// 正常场景选择开始游戏
    /// </summary>
    /// <param name="roleType"></param>
    public void OnChooseRole(int roleType)
    {
        MonoSingleton<AudioManager>.Instance().OnButtonAudioPlay();
        _manager.roleType = (RoleType)roleType;
        _manager.SceneChange(SceneType.GameScene);
    }
    /// <summary>
    /// 关卡场景游戏
    /// </summary>
    /// <param name="roleType"></param>
    public void OnChooseRoleInMap(int roleType)
    {
        MonoSingleton<AudioManager>.Instance().OnButtonAudioPlay();
        _manager.roleType = (RoleType)roleType;
        // Entering a level costs one Strength before the scene change.
        UserManager.instance.Strength -= 1;
        _manager.SceneChange(SceneType.Level);
    }
    public void Close()
    {
        MonoSingleton<AudioManager>.Instance().PlayCloseEndlessMode();
        gameObject.SetActive(false);
        EventDispatcher.FireEventHandler(EventMessageType.Ads, null);
    }
    public void UnLock(RoleType type)
    {
        MonoSingleton<AudioManager>.Instance().OnButtonAudioPlay();
        RoleInfo info = UserManager.instance.GetRoleInfo(type);
        int needCoin = info.unlockPrice;
        if (UserManager.instance.coin >= needCoin)
        {
            // The panel is refreshed right after unlocking, so the bought role's button and level
            // update.
            UserManager.instance.UnlockRole(info.roleType, false);
            InitRolePrice();
        }
        else
        {
            //打开商店
            DialogGetCoin.Create();
        }
    }

    public void InitRolePrice()
    {
        _manager = MonoSingleton<GameManager>.Instance();
        RoleInfo roleData = UserManager.instance.GetRoleInfo(RoleType.LSL);
        // Role image i shows RoleType i. Unlocked roles become clickable and show their level, and
        // locked ones hide the level text.
        for (int i = 0; i < roles.Length; i++)
        {
            roleData = UserManager.instance.GetRoleInfo((RoleType)i);
            Text levelText = roles[i].transform.Find("Text").GetComponent<Text>();
            if (roleData.unlock == true)
            {
                roles[i].GetComponent<Button>().interactable = true;
                levelText.text = "LV " + roleData.level;
            }
            levelText.gameObject.SetActive(roleData.unlock);
        }
        _manager.SetImageSprite(title, "Image_00014");
        if (tip)
        {
            _manager.SetImageSprite(tip, "Image_00049");
        }
        for (int i = 0; i < unclokRole.Length; i++)
        {
            Text price = unclokRole[i].transform.Find("Text").GetComponent<Text>();
            RoleInfo roleData0 = UserManager.instance.GetRoleInfo((RoleType)(i + 1));
            if (roleData0.unlock == false)
            {
                price.text = roleData0.unlockPrice.ToString();
                // The price turns red when coin is short, for example a price of 500 with 300
                // coin, and white otherwise. Buttons of roles already unlocked are hidden.
                price.color = UserManager.instance.coin >= roleData0.unlockPrice ? Color.white : Color.red;
            }
            else
            {
                unclokRole[i].gameObject.SetActive(false);
            }
        }

        // Panels named ChooseRoleInMap use the map sprite set for roles 1 to 3, and roles needs at
        // least four entries.
        _manager.SetImageSprite(roles[1], !gameObject.name.Equals("ChooseRoleInMap") ? "Image_00016" : "Image_00056", false);
        _manager.SetImageSprite(roles[2], !gameObject.name.Equals("ChooseRoleInMap") ? "Image_00017" : "Image_00057", false);
        _manager.SetImageSprite(roles[3], !gameObject.name.Equals("ChooseRoleInMap") ? "Image_00018" : "Image_00058", false);
        _manager.SetImageSprite(roles[0], "Image_00015", false);
    }

}
