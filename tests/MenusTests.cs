/*
 * Tests for the home screen's menus: the free award through an ad, the role upgrade screen, the
 * level-up panel, the prop and coin shops, the get-coin dialog and unlocking roles in ChooseRole.
 * Each test seeds coins and gold with Home, taps buttons by hierarchy path, and checks the texts
 * and colours shown and the "coin", "gold" and upgrade prefs written. Ad and payment outcomes come
 * from the channel SDK stub, set per test through AdAnswer and PayAnswer. A price shows red when
 * the balance is short, and tapping it then opens the get-coin dialog, an alert or a tip and
 * spends nothing.
 */
using Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Home menus, shops and dialogs, and unlocking a role in ChooseRole.</summary>
public class MenusTests
{
    public MenusTests() { Game.Fresh(); }

    /// <summary>
    /// The paths end in "/" so callers add a child name; "(Clone)" marks dialogs made from prefabs
    /// at run time.
    /// </summary>
    const string Upgrade = "Canvas/Upgrade(Clone)/", Props = "Canvas/PropShop(Clone)/Props/", Shop = "Canvas/CoinShop(Clone)/";
    const string LevelUp = "Canvas/HomeUI/LevelUp/Scroll View/Viewport/Content/", GetCoin = "Canvas/DialogGetCoin(Clone)/Panel/";

    static void Home(int coin, int gold)
    {
        PlayerPrefs.SetInt("coin", coin);
        PlayerPrefs.SetInt("gold", gold);
        // Language 1 makes localized images load from the English folder, as the prop shop test
        // checks.
        PlayerPrefs.SetInt("LanguageID", 1);
        Game.ToHome();
    }

    static string Text(string path) => Game.Find<Text>(path).text;
    static Color Colour(string path) => Game.Find<Text>(path).color;
    /// <summary>
    /// Looks up localized text for an id in the current language, so assertions need not spell it
    /// out.
    /// </summary>
    static string Lang(string id) => MonoSingleton<GameManager>.Instance().GetMutiLanguage(id);

    /// <summary>
    /// Only needs to be an IEventReceiver to register; count tallies RefreshRevive events.
    /// </summary>
    class Receiver : EventReceiver.IEventReceiver { public int count; }

    // ---------- free award ----------
    [Fact]
    public void FreeAwardShowsTheAdThenCountsUpDiamondsAndGold()
    {
        Home(5, 5);
        Game.Click("Canvas/MainUI/Root/FreeAward");
        Game.Wait(1);
        // One second in, the gold count-up is still running, so the "+n" shown lies strictly
        // between 0 and the final gold.
        int halfway = int.Parse(Text("Canvas/RewardtPanel(Clone)/Gold/Text").TrimStart('+'));
        Game.Wait(1.5f);
        // "coin" holds the diamonds here; both balances started at 5.
        int diamonds = PlayerPrefs.GetInt("coin") - 5, gold = PlayerPrefs.GetInt("gold") - 5;
        Assert.InRange(diamonds, 20, 40);
        Assert.InRange(gold, 40, 70);
        Assert.InRange(halfway, 1, gold - 1);
        Assert.Equal("+" + diamonds, Text("Canvas/RewardtPanel(Clone)/Diamond/Text"));
        Assert.Equal("+" + gold, Text("Canvas/RewardtPanel(Clone)/Gold/Text"));
        // The award button stays usable after a reward has been given.
        Assert.True(Game.Find<Button>("Canvas/MainUI/Root/FreeAward").interactable);
        Game.Click("Canvas/RewardtPanel(Clone)/Close");
        Assert.False(Game.Shown("Canvas/RewardtPanel(Clone)"));
    }

    [Fact]
    public void AFailedAdShowsTheNoAdsTipWhichFadesAwayAndGivesNothing()
    {
        Home(5, 5);
        // "1" is an ad not watched to its end.
        AndroidJavaObject.AdAnswer = "1";
        Game.Click("Canvas/MainUI/Root/FreeAward");
        Game.Wait(0.1f);
        Assert.Equal(Lang("Text_00035"), Text("Canvas/MessageTips(Clone)/Message"));
        Assert.False(Game.Shown("Canvas/RewardtPanel(Clone)"));
        // After 2.5 more seconds the tip has faded and both balances are still 5.
        Game.Wait(2.5f);
        Assert.False(Game.Shown("Canvas/MessageTips(Clone)"));
        Assert.Equal(5, PlayerPrefs.GetInt("coin"));
        Assert.Equal(5, PlayerPrefs.GetInt("gold"));
    }

    // ---------- role upgrade ----------
    [Fact]
    public void UpgradeScreenLevelsUpAndUnlocksRolesWithCoins()
    {
        Home(10300, 7);
        Game.Click("Canvas/MainUI/Root/LevelUp");
        Assert.Equal("10300", Text(Upgrade + "Coin/Value"));
        Assert.Equal("7", Text(Upgrade + "Gold/Value"));
        Assert.Equal(Lang("Text_00001"), Text(Upgrade + "DetailPanel/Name"));
        Assert.Equal("LV 1", Text(Upgrade + "DetailPanel/Level"));
        // A level 1 upgrade costs 200, so the tap below takes 10300 down to 10100.
        Assert.Equal("200", Text(Upgrade + "DetailPanel/Upgrade/Text"));
        // The jump stat shows in the green (0.4, 1, 0).
        Assert.Equal(new Color(0.4f, 1, 0), Colour(Upgrade + "DetailPanel/Jump"));

        Game.Click(Upgrade + "DetailPanel/Upgrade");
        Assert.Equal(1, PlayerPrefs.GetInt("role_LSL"));
        Assert.Equal(10100, PlayerPrefs.GetInt("coin"));
        Assert.Equal("LV 2", Text(Upgrade + "DetailPanel/Level"));
        Assert.Equal("120", Text(Upgrade + "DetailPanel/Hp"));
        // A successful upgrade starts the buff particle effect.
        Assert.True(Game.Find<ParticleSystem>(Upgrade + "M_2D_Buff_03").isPlaying);

        Game.Click(Upgrade + "Tab/Tab/Tab2");
        Assert.Equal(Lang("Text_00005"), Text(Upgrade + "DetailPanel/Name"));
        Assert.False(Game.Shown(Upgrade + "DetailPanel/Upgrade"));
        // The Tab2 role costs 9888 and is affordable: 10100 - 9888 = 212, and its upgrade button
        // then replaces the unlock button.
        Assert.Equal("9888", Text(Upgrade + "DetailPanel/Unlock/Text"));
        Assert.Equal(Color.white, Colour(Upgrade + "DetailPanel/Unlock/Text"));
        Game.Click(Upgrade + "DetailPanel/Unlock");
        Assert.Equal(1, PlayerPrefs.GetInt("unlock_JYN"));
        Assert.Equal(212, PlayerPrefs.GetInt("coin"));
        Assert.True(Game.Shown(Upgrade + "DetailPanel/Upgrade"));

        Game.Click(Upgrade + "Coin");
        Assert.NotNull(Game.Find<CoinShopXiaoM>("Canvas/CoinShop(Clone)"));
        Game.Click(Shop + "Close");
        Game.Click(Upgrade + "Back");
        Game.Wait(0.1f);
        Assert.False(Game.Shown("Canvas/Upgrade(Clone)"));
    }

    [Fact]
    public void UpgradeWithTooFewCoinsOpensGetCoinAndChangesNothing()
    {
        Home(150, 0);
        Game.Click("Canvas/HomeUI/LevelUp2Button");
        // 150 coins is under the 200 upgrade price, so it shows red and the tap opens the get-coin
        // dialog.
        Assert.Equal(Color.red, Colour(Upgrade + "DetailPanel/Upgrade/Text"));
        Game.Click(Upgrade + "DetailPanel/Upgrade");
        Assert.True(Game.Shown("Canvas/DialogGetCoin(Clone)"));
        Assert.Equal(0, PlayerPrefs.GetInt("role_LSL"));
        Game.Click(GetCoin + "Close");

        Game.Click(Upgrade + "Tab/Tab/Tab3");
        Assert.Equal(Color.red, Colour(Upgrade + "DetailPanel/Unlock/Text"));
        Game.Click(Upgrade + "DetailPanel/Unlock");
        Assert.True(Game.Shown("Canvas/DialogGetCoin(Clone)"));
        // The Tab3 role stays locked and the coins stay at 150.
        Assert.False(UserManager.instance.GetRoleInfo(RoleType.NLDS).unlock);
        Assert.Equal(150, PlayerPrefs.GetInt("coin"));
    }

    [Fact]
    public void UpgradeShowsMaxForCappedSkillAndJump()
    {
        // role_LSL holds the level minus one: 15 shows LV 16, as 1 showed LV 2 above.
        PlayerPrefs.SetInt("role_LSL", 15);
        Home(0, 0);
        Game.Click("Canvas/MainUI/Root/LevelUp");
        Assert.Equal("LV 16", Text(Upgrade + "DetailPanel/Level"));
        // Skill and jump are capped by this level and show Max, while HP still grows by 20.
        Assert.Equal("Max", Text(Upgrade + "DetailPanel/Skill1"));
        Assert.Equal("Max", Text(Upgrade + "DetailPanel/Jump1"));
        Assert.Equal("+20", Text(Upgrade + "DetailPanel/Hp1"));
    }

    // ---------- level-up panel ----------
    [Fact]
    public void LevelUpPanelBuysLevelsWithCoinsAndOpensGetCoinWhenShort()
    {
        Home(1000, 0);
        Game.Click("Canvas/HomeUI/LevelUpButton");
        Assert.Equal("1000", Text("Canvas/HomeUI/LevelUp/Title/Coin/Value"));
        // With 1000 coins, Jump at 120 shows white and Tap at 1100 red.
        Assert.Equal("120", Text(LevelUp + "Jump/Button/Text"));
        Assert.Equal(Color.white, Colour(LevelUp + "Jump/Button/Text"));
        Assert.Equal("1100", Text(LevelUp + "Tap/Button/Text"));
        Assert.Equal(Color.red, Colour(LevelUp + "Tap/Button/Text"));
        Assert.Equal("200", Text(LevelUp + "Weapon2/Button/Text"));

        Game.Click(LevelUp + "Jump/Button");
        // The Jump row's level is stored under the "hp" pref.
        Assert.Equal(1, PlayerPrefs.GetInt("hp"));
        Assert.Equal("Lv:2", Text(LevelUp + "Jump/Panel/Level"));
        Assert.Equal("120", Text(LevelUp + "Jump/Panel/Value1"));
        Game.Click(LevelUp + "Weapon0/Button");
        Assert.Equal(1, PlayerPrefs.GetInt("weapon0"));
        // 1000 - 120 = 880 after Jump, and Weapon0 takes 810 more, leaving 70, which the title
        // also shows.
        Assert.Equal(70, PlayerPrefs.GetInt("coin"));
        Assert.Equal("70", Text("Canvas/HomeUI/LevelUp/Title/Coin/Value"));

        Game.Click(LevelUp + "UniqueSkill/Button");
        // UniqueSkill costs more than 70, so the get-coin dialog opens and nothing is spent.
        Assert.True(Game.Shown("Canvas/DialogGetCoin(Clone)"));
        Assert.Equal(0, PlayerPrefs.GetInt("uniqueSkill"));
        Assert.Equal(70, PlayerPrefs.GetInt("coin"));
        Game.Click("Canvas/HomeUI/LevelUp/Close");
        Assert.False(Game.Shown("Canvas/HomeUI/LevelUp"));
    }

    // ---------- prop shop ----------
    [Fact]
    public void PropShopUpgradesPropsWithGoldUpToTheMaxLevel()
    {
        Home(0, 500);
        Game.Click("Canvas/MainUI/Root/ItemShop");
        // The shop builds ten prop widgets.
        Assert.Equal(10, GameObject.Find("Canvas/PropShop(Clone)").GetComponentsInChildren<WidgetProp>().Length);
        Assert.Equal(Lang("Text_00021"), Text(Props + "Shield/Name"));
        Assert.Equal("LV.01", Text(Props + "Shield/Level"));
        Assert.Equal("1", Text(Props + "Shield/Num1a"));
        Assert.Equal("2", Text(Props + "Shield/Num1b"));
        // Shield, stored as prop_9, starts at LV.01 with an upgrade price of 150 gold.
        Assert.Equal("150", Text(Props + "Shield/Upgrade/Gold"));

        Game.Click(Props + "Shield/Upgrade");
        Assert.Equal(2, PlayerPrefs.GetInt("prop_9"));
        // 500 - 150 = 350; the next upgrade costs 300, leaving 50 and reaching level 3, the
        // maximum.
        Assert.Equal(350, PlayerPrefs.GetInt("gold"));
        Assert.Equal("LV.02", Text(Props + "Shield/Level"));
        Assert.Equal("350", Text("Canvas/PropShop(Clone)/Gold/Value"));
        Game.Click(Props + "Shield/Upgrade");
        Assert.Equal(3, PlayerPrefs.GetInt("prop_9"));
        Assert.Equal(50, PlayerPrefs.GetInt("gold"));
        Assert.False(Game.Shown(Props + "Shield/Upgrade"));
        // At the maximum the upgrade button hides and the Max image loads from the English folder.
        Assert.Equal("Images/English/Image_00063", Resources.PathOf(Game.Find<Image>(Props + "Shield/Max").sprite));
        Assert.Equal("3", Text(Props + "Shield/Num1b"));

        Game.Click("Canvas/PropShop(Clone)/Close");
        Game.Wait(0.1f);
        Assert.False(Game.Shown("Canvas/PropShop(Clone)"));
    }

    [Fact]
    public void PropShopWithTooLittleGoldShowsTheAlert()
    {
        Home(0, 100);
        Game.Click("Canvas/MainUI/Root/ItemShop");
        // The IonGun upgrade costs more than 100 gold: its price shows red and tapping shows an
        // alert, with level and gold unchanged.
        Assert.Equal(Color.red, Colour(Props + "IonGun/Upgrade/Gold"));
        Game.Click(Props + "IonGun/Upgrade");
        Assert.Equal(Lang("Text_00031"), Text("Canvas/DlgAlert(Clone)/Message"));
        Assert.Equal(1, PropManager.GetPropLevel(PropType.IonGun));
        Assert.Equal(100, PlayerPrefs.GetInt("gold"));
        Game.Click("Canvas/DlgAlert(Clone)/Ok");
        Game.Wait(0.1f);
        Assert.False(Game.Shown("Canvas/DlgAlert(Clone)"));
    }

    // ---------- coin shop ----------
    [Fact]
    public void CoinShopExchangesDiamondsForGoldOnlyWhenConfirmed()
    {
        Home(150, 3);
        Game.Click("Canvas/MainUI/Root/Shop");
        Assert.Equal("150", Text(Shop + "Coin/Value"));
        Assert.Equal("¥6", Text(Shop + "Item1/Price"));
        // Exchanging gold asks for confirmation first; Cancel leaves the coins at 150.
        Game.Click(Shop + "Gold1");
        Assert.True(Game.Shown("Canvas/DlgConfirm(Clone)"));
        Game.Click("Canvas/DlgConfirm(Clone)/Cancel");
        Game.Wait(0.1f);
        Assert.False(Game.Shown("Canvas/DlgConfirm(Clone)"));
        Assert.Equal(150, PlayerPrefs.GetInt("coin"));

        Game.Click(Shop + "Gold1");
        Game.Click("Canvas/DlgConfirm(Clone)/Ok");
        // Gold1 trades 100 diamonds for 1000 gold: 150 becomes 50 and 3 becomes 1003.
        Assert.Equal(50, PlayerPrefs.GetInt("coin"));
        Assert.Equal(1003, PlayerPrefs.GetInt("gold"));
        Assert.Equal("1003", Text(Shop + "Gold/Value"));

        // 50 diamonds is too few, so a tip shows instead of the confirmation.
        Game.Click(Shop + "Gold1");
        Assert.Equal(Lang("Text_00029"), Text("Canvas/Tip(Clone)/Message"));
        Assert.False(Game.Shown("Canvas/DlgConfirm(Clone)"));
        Game.Click("Canvas/Tip(Clone)/Ok");
        Game.Click(Shop + "Close");
        Game.Wait(0.1f);
        Assert.False(Game.Shown("Canvas/CoinShop(Clone)"));
    }

    [Fact]
    public void BuyingADiamondPackAddsNothingUnpaidAndThePackWhenPaid()
    {
        Home(0, 0);
        Game.Click("Canvas/MainUI/Root/Shop");
        // The default PayAnswer "1" is an unpaid result, so nothing is added.
        Game.Click(Shop + "Item1");
        Game.Wait(0.1f);
        Assert.Equal(0, PlayerPrefs.GetInt("coin"));
        AndroidJavaObject.PayAnswer = "0";
        Game.Click(Shop + "Item2");
        Game.Wait(0.1f);
        // Paid, the Item2 pack adds 30000 diamonds and the shop's balance text follows.
        Assert.Equal(30000, PlayerPrefs.GetInt("coin"));
        Assert.Equal("30000", Text(Shop + "Coin/Value"));
    }

    // ---------- get-coin dialog ----------
    [Fact]
    public void GetCoinDialogWatchesAnAdGoesToTheShopAndClosesWithRefreshRevive()
    {
        Home(0, 0);
        var receiver = new Receiver();
        // Counts RefreshRevive events; only closing the dialog should raise one.
        EventDispatcher.RegisterEventHandler(receiver, EventMessageType.RefreshRevive, _ => receiver.count++);
        Game.Click("Canvas/HomeUI/LevelUpButton");
        // Tap costs 1100, so with no coins the get-coin dialog opens.
        Game.Click(LevelUp + "Tap/Button");
        Assert.Equal(Lang("Text_00030"), Text(GetCoin + "Title"));

        Game.Click(GetCoin + "GameObject/AdButton");
        // The ad answers on the next frame; the reward panel counts up and 20 to 40 coins are
        // added.
        Game.Wait(2.5f);
        Assert.True(Game.Shown("Canvas/RewardtPanel(Clone)"));
        Assert.InRange(PlayerPrefs.GetInt("coin"), 20, 40);
        Game.Click("Canvas/RewardtPanel(Clone)/Close");

        Game.Click(GetCoin + "GameObject/ShopButton");
        Assert.NotNull(Game.Find<CoinShopXiaoM>("Canvas/CoinShop(Clone)"));
        Game.Click(Shop + "Close");
        Game.Click(GetCoin + "Close");
        Game.Wait(0.1f);
        Assert.False(Game.Shown("Canvas/DialogGetCoin(Clone)"));
        // Closing the get-coin dialog raised RefreshRevive exactly once, and the ad and shop steps
        // raised none.
        Assert.Equal(1, receiver.count);
    }

    [Fact]
    public void GetCoinDialogWithAFailedAdGivesNothing()
    {
        Home(0, 0);
        AndroidJavaObject.AdAnswer = "1";
        Game.Click("Canvas/HomeUI/LevelUpButton");
        Game.Click(LevelUp + "Tap/Button");
        Game.Click(GetCoin + "GameObject/AdButton");
        Game.Wait(0.5f);
        // After a failed ad no reward panel shows, the ad button can be tapped again and no coins
        // are added.
        Assert.False(Game.Shown("Canvas/RewardtPanel(Clone)"));
        Assert.True(Game.Find<Button>(GetCoin + "GameObject/AdButton").interactable);
        Assert.Equal(0, PlayerPrefs.GetInt("coin"));
    }

    // ---------- unlocking a role in ChooseRole ----------
    [Fact]
    public void ChooseRoleUnlocksWithEnoughCoinsElseOpensGetCoin()
    {
        Home(10000, 0);
        Game.Click("Canvas/MainUI/Root/Start");
        // 10000 coins afford Role2's 9888 (white) but not Role1 (red).
        Assert.Equal(Color.white, Colour("Canvas/ChooseRole/Unlock2/Text"));
        Assert.Equal(Color.red, Colour("Canvas/ChooseRole/Unlock1/Text"));
        Game.Click("Canvas/ChooseRole/Unlock2");
        Assert.Equal(1, PlayerPrefs.GetInt("unlock_JYN"));
        // 10000 - 9888 = 112; the unlock button hides and Role2 becomes usable at LV 1.
        Assert.Equal(112, PlayerPrefs.GetInt("coin"));
        Assert.False(Game.Shown("Canvas/ChooseRole/Unlock2"));
        Assert.True(Game.Find<Button>("Canvas/ChooseRole/Role2").interactable);
        Assert.Equal("LV 1", Text("Canvas/ChooseRole/Role2/Text"));

        // With 112 coins Unlock1 opens the get-coin dialog; unlock_MRJH and the coins stay as they
        // were.
        Game.Click("Canvas/ChooseRole/Unlock1");
        Assert.True(Game.Shown("Canvas/DialogGetCoin(Clone)"));
        Assert.Equal(0, PlayerPrefs.GetInt("unlock_MRJH"));
        Assert.Equal(112, PlayerPrefs.GetInt("coin"));
    }
}
