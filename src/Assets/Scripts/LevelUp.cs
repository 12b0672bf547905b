/*
 * Runs the upgrade panel. While enabled, it subscribes to UserManager's change events for coins,
 * unique skill, hp, tap and weapons, and the handlers rewrite their labels from UserManager's
 * current values. OnEnable calls every handler once right after subscribing, so the panel shows
 * the current state at once, and OnDisable removes the same handlers. The public level-up methods
 * play a click and ask UserManager to raise one stat; when that call returns false they open the
 * coin dialog through the parent's HomeUI. OnCoinChanged refreshes the coin count and the price
 * and affordability colour of each next upgrade.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelUp : MonoBehaviour {

	void Start () {
		
	}

    private Transform scrollView;
    private void OnEnable()
    {
        // The handlers called below read their rows under this Content object, so it has to be set
        // before the first of them runs.
        scrollView = transform.Find("Scroll View/Viewport/Content");
        UserManager um = UserManager.instance;

        // Each subscription is followed by a direct call, so the labels are correct on open
        // without waiting for a change event.
        um.onCoinChanged += OnCoinChanged;
        OnCoinChanged();

        um.onUniqueSkillChanged += OnUniqueSkillChanged;
        OnUniqueSkillChanged();

        um.onHpChanged += OnHpChanged;
        OnHpChanged();

        um.onTapChanged += OnTapChanged;
        OnTapChanged();

        um.onWeapon0Changed += OnWeapon0Changed;
        OnWeapon0Changed();
        um.onWeapon1Changed += OnWeapon1Changed;
        OnWeapon1Changed();
        um.onWeapon2Changed += OnWeapon2Changed;
        OnWeapon2Changed();
        um.onWeapon3Changed += OnWeapon3Changed;
        OnWeapon3Changed();
        um.onWeapon4Changed += OnWeapon4Changed;
        OnWeapon4Changed();
    }
    private void OnDisable()
    {
        // Mirrors OnEnable; without these removals UserManager would keep calling handlers on a
        // disabled panel.
        UserManager um = UserManager.instance;

        um.onCoinChanged -= OnCoinChanged;
        um.onUniqueSkillChanged -= OnUniqueSkillChanged;
        um.onHpChanged -= OnHpChanged;
        um.onTapChanged -= OnTapChanged;

        um.onWeapon0Changed -= OnWeapon0Changed;
        um.onWeapon1Changed -= OnWeapon1Changed;
        um.onWeapon2Changed -= OnWeapon2Changed;
        um.onWeapon3Changed -= OnWeapon3Changed;
        um.onWeapon4Changed -= OnWeapon4Changed;
    }
    /// <summary>
    /// Shows the coin total and, for each upgrade row, the price of the next level (current level +
    /// 1). A price is white when the coins cover it and red otherwise: 600 against 500 coins is
    /// red, and 500 against 500 is white.
    /// </summary>
    private void OnCoinChanged()
    {
        //coin显示
        Text coin = transform.Find("Title/Coin/Value").GetComponent<Text>();
        coin.text = UserManager.instance.coin.ToString();
        //button显示
        int price = 0;
        // Unique skill, hp and tap prices come from GameRule's per-level price methods. Weapon
        // prices read the coin field of the next level's WeaponInfo.
        price = GameRule.GetUniqueSkillPrice(UserManager.instance.uniqueSkill + 1);
        WeaponInfo wInfo;
        Text priceText = scrollView.Find("UniqueSkill/Button/Text").GetComponent<Text>();
        priceText.text = price.ToString();
        priceText.color = price <= UserManager.instance.coin ? Color.white : Color.red;

        price = GameRule.GetHpPrice(UserManager.instance.hp + 1);
        priceText = scrollView.Find("Jump/Button/Text").GetComponent<Text>();
        priceText.text = price.ToString();
        priceText.color = price <= UserManager.instance.coin ? Color.white : Color.red;

        price = GameRule.GetTapPrice(UserManager.instance.tap + 1);
        priceText = scrollView.Find("Tap/Button/Text").GetComponent<Text>();
        priceText.text = price.ToString();
        priceText.color = price <= UserManager.instance.coin ? Color.white : Color.red;

        wInfo = UserManager.instance.GetWeaponInfo(Common.GunType.BaseGun);
        // For example, a base gun at stored level 2 shows the coin cost of level 3 from
        // GameRule.GetWeaponInfo.
        price = GameRule.GetWeaponInfo(Common.GunType.BaseGun, wInfo.level + 1).coin;
        priceText = scrollView.Find("Weapon0/Button/Text").GetComponent<Text>();
        priceText.text = price.ToString();
        priceText.color = price <= UserManager.instance.coin ? Color.white : Color.red;

        wInfo = UserManager.instance.GetWeaponInfo(Common.GunType.ProjectileGun);
        price = GameRule.GetWeaponInfo(Common.GunType.ProjectileGun, wInfo.level + 1).coin;
        priceText = scrollView.Find("Weapon2/Button/Text").GetComponent<Text>();
        priceText.text = price.ToString();
        priceText.color = price <= UserManager.instance.coin ? Color.white : Color.red;

        wInfo = UserManager.instance.GetWeaponInfo(Common.GunType.IonGun);
        price = GameRule.GetWeaponInfo(Common.GunType.IonGun, wInfo.level + 1).coin;
        priceText = scrollView.Find("Weapon3/Button/Text").GetComponent<Text>();
        priceText.text = price.ToString();
        priceText.color = price <= UserManager.instance.coin ? Color.white : Color.red;

        wInfo = UserManager.instance.GetWeaponInfo(Common.GunType.ScatterGun);
        price = GameRule.GetWeaponInfo(Common.GunType.ScatterGun, wInfo.level + 1).coin;
        priceText = scrollView.Find("Weapon4/Button/Text").GetComponent<Text>();
        priceText.text = price.ToString();
        priceText.color = price <= UserManager.instance.coin ? Color.white : Color.red;
    }
    private void OnUniqueSkillChanged()
    {
        Text value = scrollView.Find("UniqueSkill/Panel/Value").GetComponent<Text>();
        // The shown amount comes from GetRealUniqueSkill, not from the raw level stored in
        // uniqueSkill.
        value.text = "X " + UserManager.instance.GetRealUniqueSkill().ToString();
        Text level = scrollView.Find("UniqueSkill/Panel/Level").GetComponent<Text>();
        // Stored levels start at 0, so the label adds 1: a uniqueSkill of 0 shows "Lv:1".
        level.text = "Lv:" + (UserManager.instance.uniqueSkill + 1);
    }
    private void OnHpChanged()
    {
        Text value = scrollView.Find("Jump/Panel/Value1").GetComponent<Text>();
        value.text = UserManager.instance.GetRealHp().ToString();
        Text level = scrollView.Find("Jump/Panel/Level").GetComponent<Text>();
        level.text = "Lv:" + (UserManager.instance.hp + 1);
    }
    private void OnTapChanged()
    {
        Text value = scrollView.Find("Tap/Panel/Value1").GetComponent<Text>();
        value.text = UserManager.instance.GetRealTap().ToString();
        Text level = scrollView.Find("Tap/Panel/Level").GetComponent<Text>();
        level.text = "Lv:" + (UserManager.instance.tap + 1);
    }
    private void OnWeapon0Changed()
    {
        Text atk = scrollView.Find("Weapon0/Value1").GetComponent<Text>();
        WeaponInfo wInfo = UserManager.instance.GetWeaponInfo(Common.GunType.BaseGun);
        atk.text = wInfo.atk.ToString();
        Text level = scrollView.Find("Weapon0/Level").GetComponent<Text>();
        // WeaponInfo.level is zero-based like the other stats, so level 0 is shown as Lv:1.
        level.text = "Lv:" + (wInfo.level + 1);
    }
    private void OnWeapon1Changed()
    {
    }
    private void OnWeapon2Changed()
    {
        // The projectile, ion and scatter rows also show the bullet count from WeaponInfo in
        // Value3; the base gun row shows only attack and level.
        Text atk = scrollView.Find("Weapon2/Value1").GetComponent<Text>();
        Text bullets = scrollView.Find("Weapon2/Value3").GetComponent<Text>();
        WeaponInfo wInfo = UserManager.instance.GetWeaponInfo(Common.GunType.ProjectileGun);
        atk.text = wInfo.atk.ToString();
        bullets.text = wInfo.bullets.ToString();
        Text level = scrollView.Find("Weapon2/Level").GetComponent<Text>();
        level.text = "Lv:" + (wInfo.level + 1);
    }
    private void OnWeapon3Changed()
    {
        Text atk = scrollView.Find("Weapon3/Value1").GetComponent<Text>();
        Text bullets = scrollView.Find("Weapon3/Value3").GetComponent<Text>();
        WeaponInfo wInfo = UserManager.instance.GetWeaponInfo(Common.GunType.IonGun);
        atk.text = wInfo.atk.ToString();
        bullets.text = wInfo.bullets.ToString();
        Text level = scrollView.Find("Weapon3/Level").GetComponent<Text>();
        level.text = "Lv:" + (wInfo.level + 1);
    }
    private void OnWeapon4Changed()
    {
        Text atk = scrollView.Find("Weapon4/Value1").GetComponent<Text>();
        Text bullets = scrollView.Find("Weapon4/Value3").GetComponent<Text>();
        WeaponInfo wInfo = UserManager.instance.GetWeaponInfo(Common.GunType.ScatterGun);
        atk.text = wInfo.atk.ToString();
        bullets.text = wInfo.bullets.ToString();
        Text level = scrollView.Find("Weapon4/Level").GetComponent<Text>();
        level.text = "Lv:" + (wInfo.level + 1);
    }

    public void UniqueSkillLevelUp()
    {
        MonoSingleton<AudioManager>.Instance().OnButtonAudioPlay();
        // When UserManager returns false, the player is sent to the coin dialog. This panel never
        // sets its labels here; they change only through the subscribed events.
        if (!UserManager.instance.UniqueSkillLevelUp())
        {
            ShowDialogGetCoin();
        }
    }
    public void JumpLevelUp()
    {
        MonoSingleton<AudioManager>.Instance().OnButtonAudioPlay();
        if (!UserManager.instance.HpLevelUp())
        {
            ShowDialogGetCoin();
        }
    }
    public void TapLevelUp()
    {
        MonoSingleton<AudioManager>.Instance().OnButtonAudioPlay();
        if (!UserManager.instance.TapLevelUp())
        {
            ShowDialogGetCoin();
        }
    }
    public void Weapon0Up()
    {
        MonoSingleton<AudioManager>.Instance().OnButtonAudioPlay();
        // Same pattern as UniqueSkillLevelUp, with the gun type selecting which weapon's level
        // UserManager raises.
        if (!UserManager.instance.WeaponLevelUp(Common.GunType.BaseGun))
        {
            ShowDialogGetCoin();
        }
    }
    public void Weapon1Up()
    {
    }
    public void Weapon2Up()
    {
        MonoSingleton<AudioManager>.Instance().OnButtonAudioPlay();
        if (!UserManager.instance.WeaponLevelUp(Common.GunType.ProjectileGun))
        {
            ShowDialogGetCoin();
        }
    }
    public void Weapon3Up()
    {
        MonoSingleton<AudioManager>.Instance().OnButtonAudioPlay();
        if (!UserManager.instance.WeaponLevelUp(Common.GunType.IonGun))
        {
            ShowDialogGetCoin();
        }
    }
    public void Weapon4Up()
    {
        MonoSingleton<AudioManager>.Instance().OnButtonAudioPlay();
        if (!UserManager.instance.WeaponLevelUp(Common.GunType.ScatterGun))
        {
            ShowDialogGetCoin();
        }
    }

    private void ShowDialogGetCoin()
    {
        // Assumes this panel's direct parent carries HomeUI; otherwise GetComponent returns null
        // and the next line throws.
        HomeUI homeUI = transform.parent.GetComponent<HomeUI>();
        homeUI.ShowGetCoin();
    }

    public void AdsToCoin()
    {
        // Adds GameRule.GetADCoin() to the stored coins. The labels update only if UserManager
        // raises onCoinChanged for this change.
        UserManager.instance.coin += GameRule.GetADCoin();
    }
    public void ViewAdsToCoin()
    {
    }

    public void TestReset()
    {
        UserManager.instance.ClearAllData();
    }
}
