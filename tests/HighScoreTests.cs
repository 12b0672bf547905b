/*
 * Tests for the five-slot high-score list kept in the "highscore" pref. They cover ranking and
 * trimming on insert, the coins each slot earns with the time since it was set, and taking those
 * coins, directly or through an ad on the home panel. Leaderboard reporting and clearing are
 * covered too. Most tests call UserManager directly; the first two drive the home panel with
 * clicks and waits. Saved seeds the list in the same "score:time" pairs the game reads back.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HighScoreTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from empty prefs and a fresh
    /// UserManager.
    /// </summary>
    public HighScoreTests() { Game.Fresh(); }

    const string Panel = "Canvas/HomeUI/HighScore";

    /// <summary>
    /// This Shown reads a Text under the panel and hides Game.Shown inside this class, which is why
    /// the tests call that one qualified.
    /// </summary>
    static string Shown(string path) => Game.Find<Text>(Panel + "/" + path).text;

    /// <summary>
    /// The runner's x on a bar goes from -200 for a zero score to 200 for the top score, linear in
    /// between: 400 * score / top - 200.
    /// </summary>
    static float RunnerX(int rank) => Game.Find<RectTransform>(Panel + "/Rank" + rank + "/RunBar/Runner").localPosition.x;

    /// <summary>Saves high scores as "score:seconds ago", the way the prefs keep them.</summary>
    static void Saved(params (int score, int ago)[] scores)
    {
        // Stored times are absolute, so a score set 9000 seconds back is written as now - 9000.
        int now = GameRule.Now();
        PlayerPrefs.SetString("highscore", string.Join(",", Array.ConvertAll(scores, s => s.score + ":" + (now - s.ago))));
    }

    [Fact]
    public void ThePanelShowsInsertedScoresWithBarsAndEarnings()
    {
        // At 9000 seconds a 50000 score earns 250, and each of the four empty "0:0" slots earns
        // the floor of 100, so the coin button shows 250 + 4 * 100 = 650.
        Saved((50000, 9000));
        Game.ToHome();
        Assert.False(Game.Shown(Panel));
        Game.Click("Canvas/HomeUI/HighScoreButton");
        Game.Wait(0.1f);
        Assert.Equal("50000", Shown("Rank1/Value1"));
        Assert.Equal("250", Shown("Rank1/Value2"));
        Assert.Equal("100", Shown("Rank2/Value2"));
        Assert.Equal("650", Shown("CoinButton/Text"));

        // Each Test tap inserts a score of at least 100000, pushing the seeded 50000 down to rank
        // 3; a score just inserted has earned nothing yet, so Rank1 shows 0.
        Game.Click(Panel + "/Test");
        Game.Click(Panel + "/Test");
        int first = int.Parse(Shown("Rank1/Value1")), second = int.Parse(Shown("Rank2/Value1"));
        Assert.InRange(second, 100000, first);
        Assert.Equal("50000", Shown("Rank3/Value1"));
        Assert.Equal("0", Shown("Rank1/Value2"));
        Assert.Equal("0", Shown("Rank4/Value1"));
        Assert.Equal(200, RunnerX(1));
        Assert.Equal(400f * 50000 / first - 200, RunnerX(3), 2);
        Assert.Equal(-200, RunnerX(4));
        // The ad stub answers "shown to its end" on the next frame; the empty fourth slot then
        // holds a score between 1000 and 2000.
        Game.Click(Panel + "/WatchVungleAd");
        Game.Wait(1.1f);
        Assert.InRange(int.Parse(Shown("Rank4/Value1")), 1000, 2000);

        Game.Click(Panel + "/Close");
        Assert.False(Game.Shown(Panel));
        // Closing the panel saves the list highest first, so the pref starts with the top score.
        Assert.StartsWith(first + ":", PlayerPrefs.GetString("highscore"));
    }

    [Fact]
    public void TakeAllThroughAnAdAddsTheEarningsAndRestartsThem()
    {
        // 50000 at five hours earns 500, 20000 at two and a half hours only the floor of 100, and
        // the three empty slots 300, for 900 in all.
        Saved((50000, 18000), (20000, 9000));
        UserManager.instance.coin = 10;
        Game.ToHome();
        Game.Click("Canvas/HomeUI/HighScoreButton");
        Game.Wait(0.1f);
        Assert.Equal("900", Shown("CoinButton/Text"));

        // "1" is an ad not watched to its end: no coins are paid and the earnings stay on the
        // button.
        AndroidJavaObject.AdAnswer = "1";
        Game.Click(Panel + "/CoinButton");
        Game.Wait(1.1f);
        Assert.Equal(10, UserManager.instance.coin);
        Assert.Equal("900", Shown("CoinButton/Text"));

        AndroidJavaObject.AdAnswer = "0";
        Game.Click(Panel + "/CoinButton");
        Game.Wait(0.1f);
        Assert.Equal(910, UserManager.instance.coin);
        Assert.Equal(910, PlayerPrefs.GetInt("coin"));
        Assert.Equal("0", Shown("CoinButton/Text"));
        Assert.Equal("0", Shown("Rank1/Value2"));
    }

    [Fact]
    public void TheLeaderboardGetsReportedScores()
    {
        Game.ToHome();
        GPGManager.SaveScore(7771);
        GPGManager.SaveScore(7772);
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        // The leaderboard stub prints to Console; the finally puts the old writer back even if
        // Click fails its assertion.
        try { Game.Click("Canvas/HomeUI/HighScoreButton"); }
        finally { Console.SetOut(console); }
        Assert.Contains("leaderboard " + GPGSIds.leaderboard_leaderboard + ": ", output.ToString());
        // The stub prints a board's scores highest first.
        Assert.Contains("7772, 7771", output.ToString());
    }

    [Fact]
    public void ScoresAreKeptHighestFirstAndTheRankIsReturned()
    {
        var user = UserManager.instance;
        // The result is the 1-based rank, or 0 when the score is not placed. A second 300 ranks 3,
        // below the first one, and 0 does not beat an empty "0:0" slot, so it returns 0.
        Assert.Equal(1, user.TryInsertHighScore(300));
        Assert.Equal(2, user.TryInsertHighScore(100));
        Assert.Equal(1, user.TryInsertHighScore(500));
        Assert.Equal(3, user.TryInsertHighScore(300));
        Assert.Equal(0, user.TryInsertHighScore(0));
        int now = GameRule.Now();
        Assert.Equal(new[] { 500, 300, 300, 100, 0 }, user.LoadHighScore().ConvertAll(s => s[0]));
        Assert.InRange(user.LoadHighScore()[0][1], now - 2, now);
        Assert.Matches(@"^500:\d+,300:\d+,300:\d+,100:\d+,0:0$", PlayerPrefs.GetString("highscore"));
    }

    [Fact]
    public void OnlyTheTopFiveStay()
    {
        var user = UserManager.instance;
        for (int score = 1; score <= 5; score++)
        {
            user.TryInsertHighScore(score * 10);
        }
        // A score equal to the lowest kept one (10) is not placed; 15 takes rank 5 and drops the
        // 10.
        Assert.Equal(0, user.TryInsertHighScore(10));
        Assert.Equal(0, user.TryInsertHighScore(5));
        Assert.Equal(5, user.TryInsertHighScore(15));
        Assert.Equal(new[] { 50, 40, 30, 20, 15 }, user.LoadHighScore().ConvertAll(s => s[0]));
        Assert.Equal(5, PlayerPrefs.GetString("highscore").Split(',').Length);
    }

    [Fact]
    public void EarningsGrowWithTimeUpToFiveHours()
    {
        Saved((50000, 0), (50000, 3600), (50000, 9000), (50000, 18000), (50000, 36000));
        var user = UserManager.instance;
        user.LoadHighScore();
        // Ages of 0, 1, 2.5, 5 and 10 hours earn 0, 100, 250, 500 and 500: 100 an hour for 50000,
        // counted up to five hours, 1350 in all.
        Assert.Equal(new[] { 0, 100, 250, 500, 500 }, Array.ConvertAll(new[] { 0, 1, 2, 3, 4 }, user.CalcCoinFromHangUp));
        Assert.Equal(1350, user.CalcAllCoinFromHangUp());

        Game.Fresh();
        Saved((500000, 36000), (1000, 36000));
        UserManager.instance.LoadHighScore();
        // 500000 over five hours earns 1000, and a 1000 score earns only the floor of 100.
        Assert.Equal(1000, UserManager.instance.CalcCoinFromHangUp(0));
        Assert.Equal(100, UserManager.instance.CalcCoinFromHangUp(1));
        Assert.Equal(100, UserManager.instance.CalcCoinFromHangUp(2)); // an empty slot ("0:0") earns the floor
    }

    [Fact]
    public void TakingAllAddsTheCoinsAndRestartsTheEarnings()
    {
        Saved((50000, 18000), (20000, 9000));
        var user = UserManager.instance;
        user.LoadHighScore();
        // Right after taking, the total is 0, so every slot, the empty ones too, earns nothing;
        // the second slot's time is reset to now.
        Assert.Equal(900, user.TakeAllCoinFromHangUp());
        Assert.Equal(900, user.coin);
        Assert.Equal(0, user.CalcAllCoinFromHangUp());
        Assert.Equal(0, user.TakeAllCoinFromHangUp());
        Assert.Equal(900, user.coin);
        int now = GameRule.Now();
        Assert.InRange(int.Parse(PlayerPrefs.GetString("highscore").Split(',')[1].Split(':')[1]), now - 2, now);
    }

    [Fact]
    public void ClearingAllDataClearsTheLoadedScoresToo()
    {
        Saved((50000, 9000));
        var user = UserManager.instance;
        user.LoadHighScore();
        user.ClearAllData();
        // LoadHighScore after ClearAllData finds the first slot at 0, so the list loaded before
        // the clear is not kept.
        Assert.Equal(0, user.LoadHighScore()[0][0]);
    }
}
