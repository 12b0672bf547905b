/*
 * Role upgrade screen with coin and gold totals, one tab per role, and a detail panel that
 * compares the selected role's stats with the next level's. currentRoleInfo holds the selection,
 * and OnValueChanged, hooked to UserManager's coin and gold events, re-fetches it by role type
 * before redrawing. SwitchTab changes the selection. UpgradeRole and UnlockRole spend coin through
 * UserManager, and Close fires the Ads event and destroys the screen. All child widgets are found
 * by fixed paths under this transform.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Upgrade : MonoBehaviour
{

    /// <summary>
    /// Indexed by the role type's integer value; unlocks uses the same index, but RefreshPage never
    /// reads entry 0.
    /// </summary>
    public Sprite[] avatars;
    public Sprite[] weapons;
    public Sprite[] unlocks;

    public Image title;
    public Image detailPanel;
    public Image upgrade;
    public Image unlock;

    /// <summary>
    /// Null until the first OnValueChanged, which then selects RoleType.LSL.
    /// </summary>
    RoleInfo currentRoleInfo = null;

    public Button back;
    public Button coinBtn;
    public Button diamindBtn;

    void Start()
    {
        GameManager.Instance().SetImageSprite(title, "Image_00020", true);
        GameManager.Instance().SetImageSprite(detailPanel, "Image_00021", false);
        GameManager.Instance().SetImageSprite(upgrade    , "Image_00022", true);
        GameManager.Instance().SetImageSprite(unlock     , "Image_00026", true);

        back.onClick.AddListener(Close);
        coinBtn.onClick.AddListener(OpenShopButton);
        diamindBtn.onClick.AddListener(OpenShopButton);
    }

    void OnEnable()
    {
        UserManager.instance.onCoinChanged += OnValueChanged;
        UserManager.instance.onGoldChanged += OnValueChanged;
        OnValueChanged();
    }

    void OnDisable()
    {
        UserManager.instance.onCoinChanged -= OnValueChanged;
        UserManager.instance.onGoldChanged -= OnValueChanged;
    }

    void OnValueChanged()
    {
        var coinText = transform.Find("Coin/Value").GetComponent<Text>();
        coinText.text = UserManager.instance.coin.ToString();

        var goldText = transform.Find("Gold/Value").GetComponent<Text>();
        goldText.text = UserManager.instance.gold.ToString();

        if (currentRoleInfo == null)
            currentRoleInfo = UserManager.instance.GetRoleInfo(Common.RoleType.LSL);

        // Re-fetching by type replaces the cached record with UserManager's current one, so the
        // level and prices shown after a purchase come from the fresh record.
        currentRoleInfo = UserManager.instance.GetRoleInfo(currentRoleInfo.roleType);
        RefreshPage();
    }

    /// <summary>
    /// The index is cast to a role type and also names the child "Tab"+index. An index with no role
    /// returns silently, with no sound and no change; otherwise the indicator slides to the tab's Y
    /// position over 0.3 seconds.
    /// </summary>
    public void SwitchTab(int index)
    {
        RoleInfo role = null;

        role = UserManager.instance.GetRoleInfo((Common.RoleType)index);
        if (role == null)
            return;

        AudioManager.Instance().OnButtonAudioPlay();

        currentRoleInfo = role;
        var tab = transform.Find("Tab/Tab/Tab" + index).GetComponent<RectTransform>();
        var bg = transform.Find("Tab/Indicate").GetComponent<RectTransform>();
        bg.DOMoveY(tab.position.y, 0.3f);
        ShowRoleInfo(role);
    }

    void RefreshPage()
    {
        // Starts at 1, so tab 0's sprite is never swapped. Each index below unlocks.Length needs a
        // role, because role is used without a null check.
        for (int i = 1; i < unlocks.Length; i++)
        {
            var role = UserManager.instance.GetRoleInfo((Common.RoleType)i);
            if (role.unlock)
            {
                Debug.Log("Tab/Tab/Tab" + i);
                transform.Find("Tab/Tab/Tab" + i).GetComponent<Image>().sprite = unlocks[i];
            }
        }

        ShowRoleInfo(currentRoleInfo);
    }

    void ShowRoleInfo(RoleInfo role)
    {
        // An unlocked role compares UserManager's record with GameRule's entry at the role's
        // level. A locked role instead compares GameRule's entries 0 and 1.
        RoleInfo next = GameRule.GetRoleInfo(role.roleType, role.level);
        if (!role.unlock)
        {
            role = GameRule.GetRoleInfo(role.roleType, 0);
            next = GameRule.GetRoleInfo(role.roleType, 1);
        }

        var name = transform.Find("DetailPanel/Name").GetComponent<Text>();
        name.text = role.name.ToString();

        var level = transform.Find("DetailPanel/Level").GetComponent<Text>();
        level.text = "LV " + role.level;

        var hp = transform.Find("DetailPanel/Hp").GetComponent<Text>();
        hp.text = role.hp.ToString();
        var hp1 = transform.Find("DetailPanel/Hp1").GetComponent<Text>();
        // Each bonus is next minus current; for example, hp 100 with next 120 shows "+20".
        hp1.text = "+" + (next.hp - role.hp).ToString();

        var atk = transform.Find("DetailPanel/Atk").GetComponent<Text>();
        atk.text = role.atk.ToString();
        var atk1 = transform.Find("DetailPanel/Atk1").GetComponent<Text>();
        atk1.text = "+" + (next.atk - role.atk).ToString();

        var skill = transform.Find("DetailPanel/Skill").GetComponent<Text>();
        skill.text = role.uniqueSkill.ToString();
        var skill1 = transform.Find("DetailPanel/Skill1").GetComponent<Text>();
        // Shows "Max" only when both the current and next records are flagged; otherwise it shows
        // the difference. Jump follows the same rule.
        if (role.skillMax && next.skillMax)
            skill1.text = "Max";
        else
            skill1.text = "+" + (next.uniqueSkill - role.uniqueSkill).ToString();

        var tap = transform.Find("DetailPanel/Tap").GetComponent<Text>();
        tap.text = role.tap.ToString();
        var tap1 = transform.Find("DetailPanel/Tap1").GetComponent<Text>();
        tap1.text = "+" + (next.tap - role.tap).ToString();

        var jump = transform.Find("DetailPanel/Jump").GetComponent<Text>();
        jump.text = role.jump.ToString();
        var jump1 = transform.Find("DetailPanel/Jump1").GetComponent<Text>();
        if (role.jumpMax && next.jumpMax)
            jump1.text = "Max";
        else
            jump1.text = "+" + (next.jump - role.jump).ToString();

        // The role type's integer indexes weapons and avatars, so both arrays need an entry for
        // each role type.
        int intRoleType = (int)role.roleType;
        var weapon = transform.Find("DetailPanel/Weapon").GetComponent<Image>();
        weapon.sprite = weapons[intRoleType];
        var avatar = transform.Find("DetailPanel/Avatar").GetComponent<Image>();
        avatar.sprite = avatars[intRoleType];

        Transform upgrade = transform.Find("DetailPanel/Upgrade");
        Transform unlock = transform.Find("DetailPanel/Unlock");

        // An unlocked role shows the upgrade button with its price, and a locked one darkens the
        // avatar and shows the unlock price. In both cases the price turns red when coin is below
        // it.
        if (role.unlock)
        {
            avatar.color = Color.white;
            upgrade.gameObject.SetActive(true);
            unlock.gameObject.SetActive(false);

            var up = transform.Find("DetailPanel/Upgrade/Text").GetComponent<Text>();
            up.text = role.price.ToString();
            up.color = UserManager.instance.coin < role.price ? Color.red : Color.white;

        }
        else
        {
            avatar.color = new Color(0.05f, 0.09f, 0.15f);
            upgrade.gameObject.SetActive(false);
            unlock.gameObject.SetActive(true);

            var un = transform.Find("DetailPanel/Unlock/Text").GetComponent<Text>();
            un.text = role.unlockPrice.ToString();
            un.color = UserManager.instance.coin < role.unlockPrice ? Color.red : Color.white;
        }

        // The feature stat turns green and the other three reset to white, because the same Text
        // objects are reused for every role. Tap is not in the switch and keeps its color.
        switch (role.feature)
        {
            case Feature.Atk:
                atk.color = new Color(0.4f, 1, 0);
                hp.color = Color.white;
                jump.color = Color.white;
                skill.color = Color.white;
                break;
            case Feature.Hp:
                hp.color = new Color(0.4f, 1, 0);
                atk.color = Color.white;
                jump.color = Color.white;
                skill.color = Color.white;
                break;
            case Feature.Jump:
                jump.color = new Color(0.4f, 1, 0);
                atk.color = Color.white;
                hp.color = Color.white;
                skill.color = Color.white;
                break;
            case Feature.Skill:
                skill.color = new Color(0.4f, 1, 0);
                atk.color = Color.white;
                hp.color = Color.white;
                jump.color = Color.white;
                break;
        }


    }


    /// <summary>
    /// Nothing is redrawn here; the screen updates only when OnValueChanged runs from a UserManager
    /// event. The level-up sound plays on success, and the button sound plays when coin is short.
    /// </summary>
    public void UpgradeRole()
    {
        int price = currentRoleInfo.price;

        if (UserManager.instance.coin >= price)
        {
            UserManager.instance.RoleLevelUp(currentRoleInfo.roleType);

            var effect = transform.Find("M_2D_Buff_03").GetComponent<ParticleSystem>();
            effect.Play();
            AudioManager.Instance().PlayRoleLevelUp();
        }
        else
        {
            AudioManager.Instance().OnButtonAudioPlay();
            DialogGetCoin.Create();
        }
    }

    public void UnlockRole()
    {
        // Unlike UpgradeRole, the button sound plays before the check, on both outcomes.
        AudioManager.Instance().OnButtonAudioPlay();

        int price = currentRoleInfo.unlockPrice;
        if (UserManager.instance.coin >= price)
        {
            UserManager.instance.UnlockRole(currentRoleInfo.roleType, false);
            var effect = transform.Find("M_2D_Buff_03").GetComponent<ParticleSystem>();
            effect.Play();
        }
        else
        {
            DialogGetCoin.Create();
        }
    }

    void OpenShopButton()
    {
        AudioManager.Instance().OnButtonAudioPlay();

        UIManager.Instance().CreateUI("Prefabs/UI/CoinShop");
    }

    /// <summary>
    /// Same closing steps as PropShop: Ads event, button sound, then destroy.
    /// </summary>
    void Close()
    {
        EventDispatcher.FireEventHandler(EventMessageType.Ads, null);
        AudioManager.Instance().OnButtonAudioPlay();
        Destroy(gameObject);
    }
}
