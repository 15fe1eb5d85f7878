using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the player afresh: the engine stand-in reset, the game's static fields as they
/// were before any test, a new data folder, and the log and console kept for its assertions.
/// </summary>
public abstract class GameTest : IDisposable
{
    static Dictionary<FieldInfo, object> statics;

    protected readonly string data = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected readonly List<string> log = new List<string>();
    protected readonly StringWriter console = new StringWriter();
    readonly TextWriter realConsole = Console.Out;

    protected GameTest()
    {
        RestoreStatics();
        Engine.Reset();
        Application.persistentDataPath = data;
        UnityEngine.Random.InitState(1);
        Application.logMessageReceived += Record;
        Console.SetOut(console);
    }

    void Record(string condition, string stackTrace, LogType type)
    {
        log.Add(type == LogType.Exception ? "Exception: " + condition : condition);
    }

    static void RestoreStatics()
    {
        IEnumerable<FieldInfo> fields = typeof(LevelManager).Assembly.GetTypes()
            .Where(t => !t.IsGenericTypeDefinition)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            .Where(f => !f.IsLiteral && !f.IsInitOnly);
        if (statics == null)
        {
            statics = fields.ToDictionary(f => f, f => f.GetValue(null));
            return;
        }
        foreach (KeyValuePair<FieldInfo, object> pair in statics) pair.Key.SetValue(null, pair.Value);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= Record;
        Console.SetOut(realConsole);
        Engine.Reset();
        if (Directory.Exists(data)) Directory.Delete(data, true);
    }

    protected void Start(string scene, bool signIn = false) { Host.Start(scene, data, signIn); }

    /// <summary>A tap of the mouse button where the pointer is.</summary>
    protected static void Tap()
    {
        Input.SetMouseButton(0, true);
        Engine.Step();
        Input.SetMouseButton(0, false);
        Engine.Step();
    }

    protected static void Click(string name) { Host.Click(name); }

    /// <summary>Presses the mouse at one screen point, moves it through the others a frame each, and lets go.</summary>
    protected static void Drag(Vector3 from, params Vector3[] through)
    {
        Input.SetMousePosition(from);
        Input.SetMouseButton(0, true);
        Engine.Step();
        foreach (Vector3 point in through)
        {
            Input.SetMousePosition(point);
            Engine.Step();
        }
        Input.SetMouseButton(0, false);
        Engine.Step();
    }

    /// <summary>The level pack data in a save file, the offline one unless named.</summary>
    protected LevelPackData SavedPacks(string file = "levelPackInfo.dat")
    {
        using (FileStream stream = File.OpenRead(Path.Combine(data, file)))
            return (LevelPackData)new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(stream);
    }

    protected static bool Shown(CanvasGroup group) { return group.alpha >= 1f && group.interactable; }

    protected static string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

    /// <summary>From the title to the main menu, the intro already seen.</summary>
    protected void OpenMenu(bool signIn = false)
    {
        PlayerPrefs.SetInt(PlayerPrefsKeys.INTRO_PLAYED, 1);
        Start("Title", signIn);
        Tap();
        Until(() => MainMenu.instance != null && Shown(MainMenu.instance.mainMenu));
    }

    /// <summary>From the main menu's play button to the pack screen, offline unless signed in.</summary>
    protected void OpenPacks(bool signIn = false)
    {
        OpenMenu(signIn);
        Click("Play");
        if (!signIn)
        {
            Until(() => Shown(MainMenu.instance.cantConnect));
            Click("Continue Offline");
        }
        Until(() => Shown(MainMenu.instance.packSelection));
    }

    /// <summary>Waits for a scene load through the scene manager to finish, black fade and all.</summary>
    protected void Loaded(string scene)
    {
        Until(() => Scene == scene && (SceneManagerSingleton.instance == null || SceneManagerSingleton.instance.blackFadeGroup.alpha <= 0f));
        // The fade's last step ends the load one frame after the black is gone.
        Engine.Step();
    }

    /// <summary>Moves the pointer onto a point of the world as the main camera shows it.</summary>
    protected static void Point(Vector3 world)
    {
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        Input.SetMousePosition(new Vector3(screen.x, screen.y, 0f));
    }
    /// <summary>Places a tool from its toolbar button at a point of the world, and gives it.</summary>
    protected GameObject Place(string button, Vector3 at)
    {
        Point(at);
        Click(button);
        GameObject tool = GameCamera.instance.controls.currentSpawnable;
        Tap();
        return tool;
    }

    protected static LevelButtonUIElements LevelButton(string label)
    {
        return UnityEngine.Object.FindObjectsOfType<LevelButtonUIElements>().Single(b => b.levelText.text == label);
    }

    protected static void Frames(int count) { Engine.Run(count); }
    protected bool Logged(string text) { return log.Any(line => line.Contains(text)); }
    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    protected static GameObject Named(string name)
    {
        return UnityEngine.Object.FindObjectsOfType<GameObject>().FirstOrDefault(go => go.name == name);
    }

    /// <summary>Runs frames until the condition holds, failing after the limit.</summary>
    protected void Until(Func<bool> condition, int limit = 3000)
    {
        for (int i = 0; i < limit; i++)
        {
            if (condition()) return;
            Engine.Step();
        }
        Assert.True(condition(), "condition not met within " + limit + " frames; last logged:\n" + string.Join("\n", log.Skip(log.Count - 12)));
    }

    protected void NoExceptions()
    {
        Assert.DoesNotContain(log, line => line.StartsWith("Exception", StringComparison.Ordinal));
    }
}
