/*
 * Tests the game's startup path from splash and video through loading to the home screen, plus
 * audio, language and sign-in behaviour. Each test drives the game through the Game helper, which
 * advances simulated time, clicks UI paths and reports whether objects are shown. xUnit builds a
 * new instance per test, so the constructor's Game.Fresh runs before every test. Some tests call
 * Fresh again partway through so they can check a second starting state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    public StartTests() { Game.Fresh(); }

    /// <summary>
    /// Reads the active scene on every access, so each assertion sees the scene that is current at
    /// that moment.
    /// </summary>
    static string Scene => SceneManager.GetActiveScene().name;

    [Fact]
    public void SplashFadesToTheVideoWhoseEndLoadsHomeWithTheSdkKept()
    {
        Engine.Start("FirstScene");
        // The checks bracket the transitions. The splash is still up at 2.9 s and the video is
        // showing by 4.2 s. Home is reached by 10.4 s.
        Game.Wait(2.9f);
        Assert.Equal("FirstScene", Scene);
        Game.Wait(1.3f);
        Assert.Equal("VideoScene", Scene);
        Game.Wait(6.2f);
        Assert.Equal("HomeScene", Scene);
        Assert.True(Game.Shown("SDKManager"));
        Assert.NotNull(SDKManager.Instance);
        Assert.True(Game.Shown("GPGManager"));
    }

    [Fact]
    public void LoadingShowsTheHealthWarningOnceInChinese()
    {
        PlayerPrefs.SetInt("LanguageID", 0);
        Engine.Start("FirstScene");
        Game.Wait(4.5f);
        // Skipping the video goes straight to LoadScene, where the health warning appears on the
        // first load.
        Game.Click("Canvas/VideoScene/Skip");
        Game.Wait(0.02f);
        Assert.Equal("LoadScene", Scene);
        Assert.True(Game.Shown("Canvas/LoadingUI/Panel/JKYX"));
        Game.Wait(1);
        // A second load is started with the same language. The warning must now stay hidden, which
        // shows it appears only once.
        MonoSingleton<GameManager>.Instance().SceneChange(Common.SceneType.HomeScene);
        Game.Wait(0.02f);
        Assert.Equal("LoadScene", Scene);
        Assert.False(Game.Shown("Canvas/LoadingUI/Panel/JKYX"));
    }

    [Fact]
    public void HomeShowsContinueOnlyAfterASavedDifficultyAndPlaysItsMusic()
    {
        Game.ToHome();
        Assert.False(Game.Shown("Canvas/MainUI/Root/Continue"));
        var music = GameObject.Find("AudioManager/BackgroundMusic").GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("MU_login", music.clip.name);

        // Resets state before saving difficulty 4. This makes Continue appear, and clicking it
        // must restore that difficulty.
        Game.Fresh();
        PlayerPrefs.SetInt("MaxHardDegree", 4);
        Game.ToHome();
        Game.Click("Canvas/MainUI/Root/Continue");
        Assert.Equal(4, MonoSingleton<GameManager>.Instance().gameHardDegree);
        Assert.True(Game.Shown("Canvas/ChooseRole"));
    }

    [Fact]
    public void HelpOpensAndClosingItRefreshesTheFreeAward()
    {
        Game.ToHome();
        var free = Game.Find<Button>("Canvas/MainUI/Root/FreeAward");
        // The button is disabled first, so its becoming interactable again after Help closes can
        // only come from the refresh.
        free.interactable = false;
        Game.Click("Canvas/HomeUI/HelpButton");
        Game.Wait(0.4f);
        Assert.True(Game.Shown("Canvas/HomeUI/Help"));
        Game.Click("Canvas/HomeUI/Help/Close");
        Game.Wait(0.4f);
        Assert.False(Game.Shown("Canvas/HomeUI/Help"));
        Assert.True(free.interactable);
    }

    [Fact]
    public void ExitGoesThroughTheChannelSdkAndQuits()
    {
        Game.ToHome();
        Assert.False(Game.Quit);
        Game.Click("Canvas/MainUI/Root/Exit");
        Assert.True(Game.Quit);
    }

    [Fact]
    public void TimedSoundsRemoveThemselves()
    {
        Game.ToHome();
        Audio.PlayByTime("Audios/SE_freeReward_add", 1);
        Game.Wait(0.1f);
        Assert.Equal("Audio/SE_freeReward_add", Object.FindObjectOfType<Audio>().name);
        Game.Wait(1);
        Assert.Null(Object.FindObjectOfType<Audio>());

        bool done = false;
        float length = Audio.AudioLength("Audios/SE_freeReward_add");
        Audio.Play("Audios/SE_freeReward_add", 1, () => done = true, 1, 0.5f);
        // Waits the 0.5 s delay plus one and a half clip lengths. With a 2 s clip that is 3.5 s,
        // and the callback must not have fired yet.
        Game.Wait(0.5f + length * 1.5f);
        Assert.False(done, "after its delay the clip plays once more before it ends");
        Game.Wait(length);
        Assert.True(done);
        Assert.Null(Object.FindObjectOfType<Audio>());
    }

    [Theory]
    [InlineData(0, "Images/Chinese/Image_00007", true)]
    [InlineData(1, "Images/English/Image_00007", false)]
    public void HomeIsInTheSavedLanguageWithCopyrightOnlyInChinese(int language, string logo, bool copyright)
    {
        PlayerPrefs.SetInt("LanguageID", language);
        Game.ToHome();
        Assert.Equal(logo, Resources.PathOf(Game.Find<Image>("Canvas/MainUI/Root/Logo").sprite));
        Assert.Equal(copyright, Game.Shown("Canvas/MainUI/CopyRight"));
        Assert.Equal(language == 0 ? "灵速少年" : "Swift Runner", MonoSingleton<GameManager>.Instance().GetMutiLanguage("Text_00001"));
    }

    [Fact]
    public void WithoutASavedLanguageTheSystemLanguagePicks()
    {
        // Keeps the original LANG so the finally block can restore it, even if an assertion
        // throws.
        var lang = System.Environment.GetEnvironmentVariable("LANG");
        try
        {
            System.Environment.SetEnvironmentVariable("LANG", "zh_CN.UTF-8");
            Assert.Equal(LanguageID.Chinese, MonoSingleton<GameManager>.Instance().CurLanguageID);
            System.Environment.SetEnvironmentVariable("LANG", "de_DE.UTF-8");
            Assert.Equal(LanguageID.English, MonoSingleton<GameManager>.Instance().CurLanguageID);
        }
        finally { System.Environment.SetEnvironmentVariable("LANG", lang); }
    }

    [Fact]
    public void SignInAtStartAnswersNoAccount()
    {
        bool? result = null;
        GPGManager.Login(r => result = r);
        // Asserting false rather than null also checks that the callback ran before Login
        // returned.
        Assert.False(result);
    }
}
