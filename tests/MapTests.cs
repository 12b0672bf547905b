/*
 * Tests for the mission map opened from home. They cover the two page objects that leapfrog as the
 * map is dragged, the open, closed and boss sprites and the stars taken from the "LevelN" prefs,
 * and the strength a mission costs and how it grows back. They also play a mission to its result
 * screen and go on to the next one or back home. The helpers chain: PlayMission keeps clear of the
 * strength clock, OpenMap goes home and taps the map button, and EnterMission taps a mission and
 * role 0, then checks the loaded scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MapTests
{
    public MapTests() { Game.Fresh(); }

    const string Map = "Canvas/HomeUI/ChooseLevel";
    /// <summary>
    /// Only two page objects exist, ten missions each; when the map opens Page1 starts at mission 1
    /// and Page2 at 11.
    /// </summary>
    const string Page1 = Map + "/Scroll/Content/Page1", Page2 = Map + "/Scroll/Content/Page2";
    const string Playing = "Canvas/UI/GamePanel/GamePlaying/";

    static string Scene => SceneManager.GetActiveScene().name;
    static int Strength => PlayerPrefs.GetInt("Strength");
    static MapController Ctrl => Game.Find<MapController>(Map);

    static void OpenMap()
    {
        Game.ToHome();
        Game.Click("Canvas/HomeUI/MapButton");
        Game.Wait(0.5f);
    }

    /// <summary>Drags the map as a finger does: at most 40 px a frame.</summary>
    static void Drag(float dx)
    {
        var scroll = Game.Find<ScrollRect>(Map + "/Scroll");
        // A drag is split into equal steps of at most 40 px, one per frame: -1400 becomes 35
        // frames of -40.
        int frames = Mathf.CeilToInt(Mathf.Abs(dx) / 40);
        for (int i = 0; i < frames; i++) { scroll.Drag(new Vector2(dx / frames, 0)); Engine.Step(); }
    }

    /// <summary>The missions the two pages show, left page first.</summary>
    static (int, int) Pages()
    {
        // The page objects swap places while dragging, so they are ordered by x to report the left
        // page first whatever its name.
        var pages = new[] { Page1, Page2 }.Select(p => GameObject.Find(p).GetComponent<RectTransform>()).OrderBy(r => r.anchoredPosition.x);
        return (First(pages.First()), First(pages.Last()));
    }

    /// <summary>
    /// A page's first mission number, read from the text of its first mission slot.
    /// </summary>
    static int First(RectTransform page) => int.Parse(page.GetComponent<LevelBgController>().missionArray[0].text.text);

    static Sprite Sprite(string page, int mission) => Game.Find<Image>(page + "/" + mission).sprite;

    /// <summary>Strength also comes back on the wall clock's five-minute marks while the game runs: stay clear of one.</summary>
    static void ClearOfTheStrengthClock()
    {
        var now = System.DateTime.Now;
        // Seconds left to the next five-minute mark: at minute 4, second 45 this is 300 - (240 +
        // 45) = 15.
        int left = 300 - (now.Minute % 5 * 60 + now.Second);
        // With under 30 seconds left, wait one second past the mark so a strength tick cannot land
        // in the middle of a test and change the counts it checks.
        if (left < 30) System.Threading.Thread.Sleep((left + 1) * 1000);
    }

    /// <summary>From the map: mission n (on the first two pages), role 0, into the level.</summary>
    static void PlayMission(int n)
    {
        ClearOfTheStrengthClock();
        OpenMap();
        EnterMission(n);
    }

    static void EnterMission(int n)
    {
        // Missions 1 to 10 are on Page1 and 11 to 20 on Page2 only while the map is undragged.
        Game.Click((n <= 10 ? Page1 : Page2) + "/" + n);
        Game.Click(Map + "/ChooseRoleInMap/Role0");
        // 1.5 seconds of frames let the level load before the scene check.
        Game.Wait(1.5f);
        Assert.Equal("Level" + n, Scene);
    }

    /// <summary>Holds fire until the result shows.</summary>
    static void PlayToTheEnd()
    {
        // Fire stays held while the loop polls up to 40 half-second waits, 20 seconds in all, for
        // the result screen.
        Input.Press(KeyCode.A);
        for (int i = 0; i < 40 && !Game.Shown("Canvas/UI/ResultUI"); i++) Game.Wait(0.5f);
        Input.Release(KeyCode.A);
        Engine.Step();
        Assert.True(Game.Shown("Canvas/UI/ResultUI"));
    }

    [Fact]
    public void MapOpensFromHomeWithFirstMissionOpenTheRestLockedBossesMarkedAndStars()
    {
        // Two stars on mission 1 show two of its three stars white and open mission 2; mission 3
        // stays closed and boss mission 5 shows its closed sprite.
        PlayerPrefs.SetInt("Level1", 2);
        OpenMap();
        Assert.True(Game.Shown(Map));
        Assert.Equal((1, 11), Pages());
        Assert.Equal(Ctrl.normalOpen, Sprite(Page1, 1));
        Assert.Equal(Ctrl.normalOpen, Sprite(Page1, 2));
        Assert.Equal(Ctrl.normalClose, Sprite(Page1, 3));
        Assert.Equal(Ctrl.bossClose, Sprite(Page1, 5));
        var stars = Game.Find<MissionInfo>(Page1 + "/1").stars.Select(s => s.GetComponent<Image>().color == Color.white);
        Assert.Equal(new[] { true, true, false }, stars);

        Game.Click(Map + "/Close");
        Game.Wait(0.5f);
        Assert.False(Game.Shown(Map));
        // Closing the map leaves isFromMap false.
        Assert.False(MonoSingleton<GameManager>.Instance().isFromMap);
    }

    [Fact]
    public void DraggingTheMapLeapfrogsItsTwoPages()
    {
        OpenMap();
        Drag(-1400);
        // After one page of drag, Page1 shows 21 and sits right of Page2 (11): it has jumped over
        // it.
        Assert.Equal((21, 11), (First(Game.Find<RectTransform>(Page1)), First(Game.Find<RectTransform>(Page2))));
        Assert.Equal((11, 21), Pages());
        Drag(-1400);
        Assert.Equal((21, 31), Pages());
        Drag(1400);
        Assert.Equal((11, 21), Pages());
        Drag(1400);
        Assert.Equal((1, 11), Pages());
    }

    [Fact]
    public void NoStrengthShowsTheAlertInsteadOfTheRoleChoice()
    {
        PlayerPrefs.SetInt("LanguageID", 0);
        PlayerPrefs.SetInt("Strength", 0);
        OpenMap();
        Game.Click(Page1 + "/1");
        // The alert text is the language-0 one; the role choice does not open, so no strength is
        // spent and no level loads.
        Assert.Equal("体力不足！", Game.Find<Text>("Canvas/DlgAlert(Clone)/Message").text);
        Assert.False(Game.Shown(Map + "/ChooseRoleInMap"));
        Game.Click("Canvas/DlgAlert(Clone)/Ok");
        Game.Wait(0.1f);
        Assert.False(Game.Shown("Canvas/DlgAlert(Clone)"));
    }

    [Fact]
    public void MissionsPastTwentyShowTheComingSoonTip()
    {
        PlayerPrefs.SetInt("LanguageID", 0);
        // With missions 1 to 21 all starred, mission 21 still shows the closed sprite and tapping
        // it shows the tip instead of the role choice.
        for (int i = 1; i <= 21; i++) PlayerPrefs.SetInt("Level" + i, 3);
        OpenMap();
        Drag(-1400);
        Assert.Equal(Ctrl.normalClose, Sprite(Page1, 21));
        Game.Click(Page1 + "/21");
        Assert.True(Game.Shown(Map + "/Tip"));
        Assert.Equal("更多关卡，敬请期待！", Game.Find<Text>(Map + "/Tip/Message").text);
        Assert.False(Game.Shown(Map + "/ChooseRoleInMap"));
        Game.Click(Map + "/Tip/Ok");
        Assert.False(Game.Shown(Map + "/Tip"));
    }

    [Fact]
    public void AnOpenMissionCostsOneStrengthThroughTheRoleChoiceAndLoadsItsLevelAtLevelOne()
    {
        ClearOfTheStrengthClock();
        OpenMap();
        var manager = MonoSingleton<GameManager>.Instance();
        (manager.gameHardDegree, manager.killMonsterCount, manager.maxComboCount) = (3, 5, 2); // as an endless run left them
        EnterMission(1);
        // Fresh prefs hold 10 strength here, so one mission leaves 9.
        Assert.Equal(9, Strength);
        Assert.True(manager.isFromMap);
        Assert.NotNull(BGControl.Instance);
        Assert.True(Game.Shown("LevelItem(Clone)/Canvas/UI"));
        Assert.Equal("1", Game.Find<Text>(Playing + "Level/Value").text);
        Assert.Equal((1, 0, 0), (manager.gameHardDegree, manager.killMonsterCount, manager.maxComboCount));
    }

    [Fact]
    public void TheHpBarOfAMapBossShowsOnceItIsAwake()
    {
        // Stars on mission 4 open boss mission 5.
        PlayerPrefs.SetInt("Level4", 1);
        PlayMission(5);
        var boss = Object.FindObjectsOfType<Monster>().Single(m => m.isBoss);
        Assert.Equal(Vector3.zero, Game.Find<Transform>(Playing + "Boss").localScale);
        // Up to 300 frames, five seconds at the 60 steps a second Wait uses, for the forward
        // trigger to enable the boss.
        for (int i = 0; i < 300 && !boss.enabled; i++) Engine.Step();
        Assert.True(boss.enabled, "the forward trigger wakes the boss");
        // The boss HP bar is hidden by a zero scale until the boss is enabled, then shown at full
        // scale.
        Assert.Equal(Vector3.one, Game.Find<Transform>(Playing + "Boss").localScale);
    }

    [Fact]
    public void ALevelPlayedToItsEndSavesItsStarsThenNextLevelAndHomeToTheMap()
    {
        PlayMission(1);
        PlayToTheEnd();
        // Played to the end at full HP, mission 1 saves three stars.
        Assert.Equal(3, PlayerPrefs.GetInt("Level1"));
        Game.Click("Canvas/UI/ResultUI/Next");
        Game.Wait(1.5f);
        Assert.Equal("Level2", Scene);
        // Next costs one more strength: 10, then 9, then 8.
        Assert.Equal(8, Strength);
        PlayToTheEnd();
        Assert.InRange(PlayerPrefs.GetInt("Level2"), 1, 3);
        Game.Click("Canvas/UI/ResultUI/Home");
        Game.Wait(1.5f);
        Assert.Equal("HomeScene", Scene);
        // Home from a level entered from the map lands on HomeScene with the map open, and mission
        // 3 is open thanks to mission 2's stars.
        Assert.True(Game.Shown(Map));
        Assert.Equal(Ctrl.normalOpen, Sprite(Page1, 3));
    }

    [Fact]
    public void StrengthLostWhileAwayComesBackAtTheStartAndMoreIsBoughtInTheShop()
    {
        PlayerPrefs.SetInt("Strength", 3);
        // The last recovery is set 1000 seconds back; at one point per 300 seconds, 3 come back
        // when the map opens: 3 becomes 6.
        PlayerPrefs.SetString("StrengthRecoverTime", ((int)(System.DateTime.Now - new System.DateTime(2018, 1, 1)).TotalSeconds - 1000).ToString());
        ClearOfTheStrengthClock();
        OpenMap();
        Assert.Equal(6, Strength);
        Game.Click(Map + "/BuyStrength");
        Assert.True(Game.Shown("Canvas/CoinShop(Clone)"));
    }

    // ---------- rules ----------

    [Fact]
    public void AMissionOpensOnlyWhenThePreviousOneHasStars()
    {
        // A mission opens when the one before it has stars: 4 (Level3 = 1), boss 5 (Level4 = 3)
        // and 11 (Level10 = 2) open, while 7 and 10 stay closed as 6 and 9 have none.
        PlayerPrefs.SetInt("Level3", 1);
        PlayerPrefs.SetInt("Level4", 3);
        PlayerPrefs.SetInt("Level10", 2);
        OpenMap();
        Assert.Equal(Ctrl.normalOpen, Sprite(Page1, 4));
        Assert.Equal(Ctrl.bossOpen, Sprite(Page1, 5));
        Assert.Equal(Ctrl.normalClose, Sprite(Page1, 7));
        Assert.Equal(Ctrl.bossClose, Sprite(Page1, 10));
        Assert.Equal(Ctrl.normalOpen, Sprite(Page2, 11));

        Game.Click(Page1 + "/7");
        Assert.False(Game.Shown(Map + "/ChooseRoleInMap"));
        Game.Click(Page2 + "/11");
        Assert.True(Game.Shown(Map + "/ChooseRoleInMap"));
        // Tapping mission 11 sets levelIndex before the role choice shows.
        Assert.Equal(11, MonoSingleton<GameManager>.Instance().levelIndex);
    }

    [Fact]
    public void StarsFollowTheHpLeftAtTheEndAndTheBestIsKept()
    {
        // Each row gives the stars already saved, the HP set once firing starts and the stars
        // expected: 10 HP gives 1, 60 gives 2, and a saved 3 stays 3 at 40 HP.
        foreach (var (had, hp, expected) in new[] { (0, 10f, 1), (0, 60f, 2), (3, 40f, 3) })
        {
            // Each row plays a whole level, so each starts from a fresh world.
            Game.Fresh();
            PlayerPrefs.SetInt("Level1", 1);
            PlayerPrefs.SetInt("Level2", had);
            PlayMission(2);
            Input.Press(KeyCode.A);
            MonoSingleton<GameManager>.Instance().controller.runPlayer.curHp = hp;
            PlayToTheEnd();
            Assert.Equal(expected, PlayerPrefs.GetInt("Level2"));
        }
    }

    [Fact]
    public void NextLevelNeedsStrengthAndStopsAtTwenty()
    {
        PlayerPrefs.SetInt("LanguageID", 0);
        PlayerPrefs.SetInt("Level19", 1);
        PlayMission(20);
        PlayToTheEnd();
        Game.Click("Canvas/UI/ResultUI/Next");
        // Mission 20 is the last playable one: Next shows the coming-soon alert and loads nothing.
        Assert.Equal("更多关卡，敬请期待！", Game.Find<Text>("Canvas/DlgAlert(Clone)/Message").text);
        Game.Click("Canvas/DlgAlert(Clone)/Ok");
        Game.Wait(0.1f);

        // With no strength, Next shows the strength alert, and a second later the scene is still
        // Level20.
        PlayerPrefs.SetInt("Strength", 0);
        Game.Click("Canvas/UI/ResultUI/Next");
        Assert.Equal("体力不足！", Game.Find<Text>("Canvas/DlgAlert(Clone)/Message").text);
        Game.Wait(1);
        Assert.Equal("Level20", Scene);
    }

    [Fact]
    public void StrengthComesBackOnePerFiveMinutesUpToTen()
    {
        int now = (int)UserManager.instance.GetTotleSeconds();
        // Rows are the strength before, the seconds away and the strength after: 200 seconds is
        // under one period and gives nothing, 700 gives 2, 3000 would give 10 but stops at 10, and
        // 12, already over the cap, is left as is.
        foreach (var (had, away, expected) in new[] { (2, 200, 2), (2, 700, 4), (8, 3000, 10), (12, 3000, 12) })
        {
            PlayerPrefs.SetInt("Strength", had);
            PlayerPrefs.SetString("StrengthRecoverTime", (now - away).ToString());
            UserManager.instance.InitStrength();
            Assert.Equal(expected, Strength);
        }
    }

    [Fact]
    public void StrengthComesBackOnceWhileTheGameRunsWhenFiveMinutesHavePassed()
    {
        Game.ToHome();
        PlayerPrefs.SetInt("Strength", 5);
        // Exactly 300 seconds since the last recovery: one point comes back during the run, and
        // the second wait shows no more, so the recovery time moved forward.
        PlayerPrefs.SetString("StrengthRecoverTime", (UserManager.instance.GetTotleSeconds() - 300).ToString());
        Game.Wait(1.1f);
        Assert.Equal(6, Strength);
        Game.Wait(1.1f);
        Assert.Equal(6, Strength);
    }

    [Fact]
    public void PagingStopsAtTheFirstAndTheLastPage()
    {
        OpenMap();
        // Dragging right from the first pair changes nothing, and a long drag left stops at 81 and
        // 91, the last pair, so the map holds ten pages of ten missions.
        Drag(2000);
        Assert.Equal((1, 11), Pages());
        Drag(-20000);
        Assert.Equal((81, 91), Pages());
        Drag(-2000);
        Assert.Equal((81, 91), Pages());
        Drag(20000);
        Assert.Equal((1, 11), Pages());
    }
}
