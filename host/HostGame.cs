using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Sets up the engine stand-in as the game's build would, and feeds it the player's commands.</summary>
public static class HostGame
{
    public const int HeartMonLayer = 8, HeartLayer = 9, PlayerLayer = 10, MiniGameMonLayer = 11;

    /// <summary>A fresh world: PlayerPrefs from that folder, the layer table, the scenes and assets, then the first scene.</summary>
    public static void Start(string saveFolder, string firstScene)
    {
        Engine.Reset();
        PlayerPrefs.SetFolder(saveFolder);
        LoadingSceneManager.nextScene = "Title";
        LayerMask.SetLayerNames("Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "HeartMon", "Heart", "Player", "MiniGameMon");
        Engine.RegisterScene("LoadingScene", TitleScenes.BuildLoading);
        Engine.RegisterScene("Title", TitleScenes.BuildTitle);
        Engine.RegisterScene("Game", GameScene.Build);
        Engine.RegisterScene("HitHug", MiniGameScenes.BuildHitHug);
        Engine.RegisterScene("SpeedHug", MiniGameScenes.BuildSpeedHug);
        Assets.Register();
        Engine.LoadSceneNow(firstScene);
    }

    public static void Wait(float seconds)
    {
        for (int i = 0; i < (int)System.Math.Round(seconds / Engine.FrameStep) && !Engine.QuitRequested; i++) Engine.Step();
    }

    /// <summary>Runs one command: wait S, key K, click PATH [N], tap [NAME or X,Y], drag FROM TO (names or X,Y), screen.</summary>
    public static string Run(string line)
    {
        var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        switch (words[0])
        {
            case "wait": Wait(float.Parse(words[1], CultureInfo.InvariantCulture)); return "";
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); Engine.Step(); return "";
            case "click": Click(words[1], words.Length > 2 ? int.Parse(words[2]) : 0); return "";
            case "tap": Tap(words.Length > 1 ? words[1] : null); return "";
            case "drag": Drag(words[1], words[2]); return "";
            case "screen": var s = Screenshot(); Console.Write(s); return s;
        }
        throw new ArgumentException("unknown command: " + words[0]);
    }

    /// <summary>Runs the onClick of the N-th active, enabled Button under the object at that name or path, if it is
    /// interactable, then one frame.</summary>
    public static void Click(string path, int n = 0)
    {
        var go = GameObject.Find(path) ?? throw new ArgumentException("no active object " + path);
        var button = go.GetComponentsInChildren<Button>().Where(b => b.enabled).ElementAtOrDefault(n) ?? throw new ArgumentException("no button at " + path);
        if (button.interactable) button.onClick.Invoke();
        Engine.Step();
    }

    /// <summary>The screen point of the screen's middle, of a world point written X,Y, or of the named object.</summary>
    static Vector3 ScreenPointOf(string name)
    {
        if (name == null) return new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        var xy = name.Split(',');
        if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var x)
            && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y))
            return Camera.main.WorldToScreenPoint(new Vector3(x, y, 0));
        var go = GameObject.Find(name) ?? throw new ArgumentException("no active object " + name);
        return Camera.main.WorldToScreenPoint(go.transform.position);
    }

    public static void Tap(string name = null)
    {
        var p = ScreenPointOf(name);
        Input.SetMouse(p, true); Engine.Step();
        Input.SetMouse(p, false); Engine.Step();
    }

    public static void Drag(string from, string to)
    {
        var a = ScreenPointOf(from);
        Input.SetMouse(a, true); Engine.Step();
        var b = ScreenPointOf(to);
        for (int i = 1; i <= 6; i++) { Input.SetMouse(Vector3.Lerp(a, b, i / 6f), true); Engine.Step(); }
        Input.SetMouse(b, false); Engine.Step();
    }

    /// <summary>The active scene, each active Text with its path (" (off)" in a Button that is not interactable), then each
    /// active SpriteRenderer (a world sprite, even under the Canvas as the combine screen's hearts are; the UI draws with
    /// Images) with its path, position and "flipped": the stand-in for looking at the screen.</summary>
    public static string Screenshot()
    {
        var lines = new System.Text.StringBuilder("[" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "]\n");
        foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
        {
            var button = text.GetComponentInParent<Button>();
            lines.Append(PathOf(text.transform)).Append(": ").Append(text.text.Replace("\n", "\\n"));
            lines.Append(button != null && !button.interactable ? " (off)\n" : "\n");
        }
        foreach (var sprite in UnityEngine.Object.FindObjectsOfType<SpriteRenderer>())
        {
            var p = sprite.transform.position;
            lines.Append(PathOf(sprite.transform)).Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.0}, {1:0.0})", p.x, p.y));
            lines.Append(sprite.flipX ? " flipped\n" : "\n");
        }
        return lines.ToString();
    }

    public static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}
