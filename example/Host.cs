/*
 * Boots the game and then drives it from text. Start builds the assets, hooks scene building and
 * loads the first scene, and Command parses one typed line into mouse, key, scroll or
 * frame-stepping input. Aim and Click find their targets by searching every live object, so they
 * act on whatever the current scene holds. Click applies the same interactable check a real tap
 * meets.
 */
using System;
using System.Globalization;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The host's part: starts the player at a scene and turns the player's typed input into the
/// engine's input, one command a line.
/// </summary>
public static class Host
{
    public const string Commands =
        "frames N | move X Y | aim NAME | press | release | keydown KEY | keyup KEY | scroll DY | click NAME | buttons";

    /// <summary>Starts the player: assets made, scenes filled by name, the first scene loaded.</summary>
    public static void Start(string scene, string dataPath, bool signInSucceeds)
    {
        // A null dataPath keeps the default save location; both settings are made before
        // Assets.Create and the first scene load, so anything that reads them during startup
        // already sees them.
        if (dataPath != null) Application.persistentDataPath = dataPath;
        PlayGamesPlatform.signInSucceeds = signInSucceeds;
        Assets.Create();
        // Subscribed before LoadScene so that the first scene is filled by Scenes.Build like every
        // later one.
        SceneManager.sceneLoaded += Scenes.Build;
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    /// <summary>
    /// Invariant culture makes "1.5" parse the same under any system locale.
    /// </summary>
    static float Number(string text) { return float.Parse(text, CultureInfo.InvariantCulture); }

    public static void Command(string line)
    {
        line = line.Trim();
        // Blank lines and lines starting with # are skipped without an echo, so a script file can
        // carry comments.
        if (line.Length == 0 || line.StartsWith("#", StringComparison.Ordinal)) return;
        Console.WriteLine("> " + line);
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        // rest keeps inner spaces, so names such as "Scissor Fist" reach Aim, Click and the key
        // commands whole, while frames, move and scroll read single words.
        string rest = line.Substring(words[0].Length).Trim();
        switch (words[0])
        {
            // With no count, frames advances one frame.
            case "frames": Engine.Run(words.Length > 1 ? int.Parse(words[1], CultureInfo.InvariantCulture) : 1); break;
            case "move": Input.SetMousePosition(new Vector3(Number(words[1]), Number(words[2]), 0f)); break;
            case "aim": Aim(rest); break;
            case "press": Input.SetMouseButton(0, true); break;
            case "release": Input.SetMouseButton(0, false); break;
            // Key names match KeyCode ignoring case, so "space" and "Space" both work.
            case "keydown": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true), true); break;
            case "keyup": Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), rest, true), false); break;
            case "scroll": Input.Scroll(new Vector2(0f, Number(words[1]))); break;
            case "click": Click(rest); break;
            case "buttons": ListButtons(); break;
            default: Console.WriteLine("Unknown command. Commands: " + Commands); break;
        }
    }

    /// <summary>Points the mouse at a named object in the world, as the player sees it on screen.</summary>
    static void Aim(string name)
    {
        foreach (GameObject go in Object.FindObjectsOfType<GameObject>())
        {
            // The first object whose name matches exactly is taken; with no main camera every
            // object is skipped and the not-found message prints.
            if (go.name != name || Camera.main == null) continue;
            Vector3 screen = Camera.main.WorldToScreenPoint(go.transform.position);
            // Depth is dropped, keeping only the pixel x and y of the screen point.
            Input.SetMousePosition(new Vector3(screen.x, screen.y, 0f));
            Console.WriteLine("Mouse at " + screen.x.ToString("F0", CultureInfo.InvariantCulture) + ", " + screen.y.ToString("F0", CultureInfo.InvariantCulture));
            return;
        }
        Console.WriteLine("Nothing named " + name + " in view.");
    }

    static bool Named(Selectable selectable, string name)
    {
        // Matches either the object's own name or the text of any Text beneath it, so a button can
        // be found by its label too.
        if (selectable.name == name) return true;
        foreach (Text text in selectable.GetComponentsInChildren<Text>()) if (text.text == name) return true;
        return false;
    }

    /// <summary>Clicks the button or toggle with that name or label, as a tap on it would.</summary>
    public static void Click(string name)
    {
        Selectable found = null;
        foreach (Selectable selectable in Object.FindObjectsOfType<Selectable>())
        {
            if (!Named(selectable, name)) continue;
            // An interactable match replaces an earlier non-interactable one, but the first
            // interactable match is kept; for example, a hidden "Back" followed by a visible
            // "Back" picks the visible one.
            if (found == null || (!found.IsInteractable() && selectable.IsInteractable())) found = selectable;
        }
        if (found == null) { Console.WriteLine("Nothing named " + name + " to click."); return; }
        if (!found.IsInteractable()) { Console.WriteLine(name + " can't be clicked now."); return; }
        try
        {
            Toggle toggle = found as Toggle;
            // Flipping isOn raises the toggle's value-changed event, so its listeners run as they
            // would for a tap.
            if (toggle != null) toggle.isOn = !toggle.isOn;
            Button button = found as Button;
            if (button != null) button.onClick.Invoke();
        }
        catch (Exception e)
        {
            // A failing handler is logged instead of thrown, so one bad click does not stop later
            // commands.
            Debug.LogException(e);
        }
    }

    static void ListButtons()
    {
        foreach (Selectable selectable in Object.FindObjectsOfType<Selectable>())
        {
            // Only clickable selectables are listed, each with its label in brackets when that
            // text is not empty.
            if (!selectable.IsInteractable()) continue;
            Text label = selectable.GetComponentInChildren<Text>();
            Console.WriteLine("  " + selectable.name + (label != null && label.text.Length > 0 ? " [" + label.text + "]" : string.Empty));
        }
    }
}
