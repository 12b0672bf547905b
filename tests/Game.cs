using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Test helper: a fresh world with its own PlayerPrefs file, and frames stepped as the player does.</summary>
static class Game
{
    public static void Fresh()
    {
        Engine.Reset();
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "runner-tests", "prefs.txt");
        PlayerPrefs.DeleteAll();
        typeof(UserManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        EventDispatcher.UnRegisterEventHandler();
        AndroidJavaObject.PayAnswer = "1";
        AndroidJavaObject.AdAnswer = "0";
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < (int)(seconds * 60); i++) Engine.Step();
    }
}
