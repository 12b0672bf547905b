using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Test helper: a fresh world with its own PlayerPrefs file, driven as the player drives it.</summary>
static class Game
{
    public static bool Quit;

    /// <summary>
    /// Subscribed once for the whole process; Fresh only resets the flag, so the handler is never
    /// added twice across tests.
    /// </summary>
    static Game() { Engine.Quit += _ => Quit = true; }

    /// <summary>An empty world and empty prefs (set what a test needs after this).</summary>
    public static void Fresh()
    {
        Engine.Reset();
        // Every test shares this one prefs file, which is why test parallelization is turned off
        // for the assembly.
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "runner-tests", "prefs.txt");
        PlayerPrefs.DeleteAll();
        // Clears the cached singleton so that the next UserManager.instance is rebuilt from the
        // prefs just emptied, not from a previous test's state.
        typeof(UserManager).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        EventDispatcher.UnRegisterEventHandler();
        AndroidJavaObject.PayAnswer = "1";
        AndroidJavaObject.AdAnswer = "0";
        Quit = false;
    }

    /// <summary>Starts from FirstScene, waits through the splash, skips the video and lands on the home screen.</summary>
    public static void ToHome()
    {
        Engine.Start("FirstScene");
        Wait(4.5f);
        Click("Canvas/VideoScene/Skip");
        Wait(1);
        Assert.Equal("HomeScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

    public static void Wait(float seconds)
    {
        // Runs at 60 steps per second, with at least one step, so 0.1 s is 6 steps and 0.001 s is
        // still 1.
        for (int i = 0; i < System.Math.Max(1, (int)System.Math.Round(seconds * 60)); i++) Engine.Step();
    }

    /// <summary>Taps the Button at the path, as the player's click does; it must be active and interactable.</summary>
    public static void Click(string path)
    {
        var go = GameObject.Find(path);
        Assert.True(go != null, "no active object at " + path);
        var button = go.GetComponent<Button>();
        Assert.True(button.IsActive() && button.IsInteractable(), path + " is not interactable");
        button.onClick.Invoke();
        // One step so that whatever the click starts runs before the caller asserts.
        Engine.Step();
    }

    public static T Find<T>(string path) where T : Component
    {
        var go = GameObject.Find(path);
        Assert.True(go != null, "no active object at " + path);
        return go.GetComponent<T>();
    }

    public static bool Shown(string path) => GameObject.Find(path) != null;
}
