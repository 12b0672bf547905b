// The start: does the host's part (frame clock, input device, screen) and runs the game from FirstScene.
// dotnet run --project player -- [commands-file] [--prefs FILE]      (commands from stdin when no file)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the game from a text script. Each line is one command, and every command that touches the
/// game runs at least one frame afterwards, so its effect shows before the next line is read.
/// </summary>
static class Program
{
    static bool _quit;

    static int Main(string[] args)
    {
        var list = args.ToList();
        int p = list.IndexOf("--prefs");
        // The option and its value are removed together, so whatever is left at index 0 is the
        // commands file.
        if (p >= 0) { PlayerPrefs.FilePath = list[p + 1]; list.RemoveRange(p, 2); }
        TextReader input = list.Count > 0 ? new StreamReader(list[0]) : Console.In;
        Engine.Quit += _ => _quit = true;
        Engine.Start("FirstScene");
        string line;
        // Stops at end of input or once the game has asked to quit, whichever comes first.
        while (!_quit && (line = input.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Everything after the command word, trimmed. Only w[0] is cut off, so paths with
            // spaces stay whole.
            string rest = line.Substring(w[0].Length).Trim();
            switch (w[0])
            {
                case "wait": Run(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture)); break;
                case "click": Click(rest); break;
                // A frame between press and release lets the game see the key held for one frame
                // and then released.
                case "key": Input.Press(Key(rest)); Run(0); Input.Release(Key(rest)); Run(0); break;
                case "down": Input.Press(Key(rest)); Run(0); break;
                case "up": Input.Release(Key(rest)); Run(0); break;
                case "drag": Drag(w); break;
                case "screen": Screen(); break;
                case "quit": _quit = true; break;
                default: Console.WriteLine("unknown command: " + line); break;
            }
        }
        Console.WriteLine(_quit && Application.isQuitting ? "the game quit" : "end of commands");
        return 0;
    }

    static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

    /// <summary>Runs frames of 1/60 s for that many seconds (one frame at least), kept to the wall clock as a host's frames are.</summary>
    static void Run(float seconds)
    {
        // Example: 0.5 s gives 30 frames. 0.001 s rounds to 0 and is raised to 1.
        int frames = Math.Max(1, (int)Math.Round(seconds * 60));
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 0; i < frames && !_quit; i++)
        {
            Engine.Step();
            // Frame i should end (i+1)/60 s after the start. The loop sleeps only when ahead, so
            // frames that run late are followed by frames with no sleep until the clock is caught
            // up.
            long ahead = (i + 1) * 1000L / 60 - clock.ElapsedMilliseconds;
            if (ahead > 0) System.Threading.Thread.Sleep((int)ahead);
        }
    }

    static void Click(string path)
    {
        var go = GameObject.Find(path);
        var button = go == null ? null : go.GetComponent<Button>();
        // GameObject.Find returns only active objects, so an inactive button also lands here.
        if (button == null) { Console.WriteLine("click: no active button at " + path); return; }
        if (!button.IsActive() || !button.IsInteractable()) { Console.WriteLine("click: " + path + " is not interactable"); return; }
        try { button.onClick.Invoke(); }
        catch (Exception e) { Debug.LogException(e.InnerException ?? e); }
        Run(0);
    }

    static void Drag(string[] w)
    {
        var go = GameObject.Find(w[1]);
        var scroll = go == null ? null : go.GetComponent<ScrollRect>();
        if (scroll == null) { Console.WriteLine("drag: no active ScrollRect at " + w[1]); return; }
        // a finger moves at most 40 px a frame, and the ScrollRect reports each frame's move
        var delta = new Vector2(float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture), float.Parse(w[3], System.Globalization.CultureInfo.InvariantCulture));
        // Example: a (100, 0) drag is split into 3 frames of about 33.3 px each.
        int frames = Math.Max(1, (int)Math.Ceiling(delta.magnitude / 40));
        for (int i = 0; i < frames && !_quit; i++) { scroll.Drag(delta / frames); Run(0); }
    }

    /// <summary>Prints the active objects indented, each Text's text and each Image's sprite and fill.</summary>
    static void Screen()
    {
        Console.WriteLine("--- screen: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        foreach (var root in Engine.SceneRoots()) Print(root.transform, 0);
        Console.WriteLine("---");
    }

    static void Print(Transform t, int depth)
    {
        // An inactive object hides its whole subtree, so its children are not printed either.
        if (!t.gameObject.activeSelf) return;
        var parts = new List<string> { new string(' ', depth * 2) + t.name };
        var text = t.GetComponent<Text>();
        if (text != null) parts.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
        var image = t.GetComponent<Image>();
        // Fill is printed only when below 1, and colour as RRGGBB hex only when not white; alpha
        // is ignored.
        if (image != null) parts.Add("[" + (image.sprite != null ? Resources.PathOf(image.sprite) : "no sprite") + (image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("0.##") : "")
            + (image.color != Color.white ? " #" + string.Concat(new[] { image.color.r, image.color.g, image.color.b }.Select(c => ((int)Math.Round(c * 255)).ToString("X2"))) : "") + "]");
        var button = t.GetComponent<Button>();
        if (button != null && !button.IsInteractable()) parts.Add("(disabled)");
        Console.WriteLine(string.Join(" ", parts));
        foreach (Transform c in t) Print(c, depth + 1);
    }
}
