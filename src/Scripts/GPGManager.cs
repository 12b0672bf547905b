/*
 * Thin static wrapper over Unity's Social API: authenticates the local user on Start, reports
 * scores to one leaderboard and opens the leaderboard UI.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

public class GPGManager : MonoBehaviour
{
    private static GPGManager m_instance;
    private static Action<bool> ci;

    protected void Start()
    {
        m_instance = this;

        MyLog("inited");
        Login((result) =>
        {
            MyLog("login result:" + result);
        });
    }

    public static void Login(Action<bool> callback)
    {
        MyLog("login");
        // The callback receives whether authentication succeeded.
        Social.localUser.Authenticate(callback);
    }

    public static void SaveScore(int score)
    {
        MyLog("save score:" + score);
        // Reporting is asynchronous, and its result is only logged.
        Social.ReportScore(score, GPGSIds.leaderboard_leaderboard, (result) => MyLog("report result:" + result));
    }

    public static void ViewRank()
    {
        Social.ShowLeaderboardUI();
    }

    static void MyLog(string msg)
    {
        Debug.Log(msg);
    }
}
