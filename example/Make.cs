/*
 * Small factories that every asset and scene builder uses, so that objects are made the same way:
 * named, parented without changing their local values, and given the shared blank sprite wherever
 * they draw. Prefab wraps construction in Engine.Build and registers the result with
 * Engine.Prefab. Button wires its click as a persistent listener to a target method named by
 * string, which is how scenes connect UI to game handlers.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Shorthands for building objects the way a scene file holds them. All art is a blank
/// placeholder sprite; all sound is a silent clip of the right length.
/// </summary>
static class Make
{
    /// <summary>
    /// Assets.Create sets this before anything else runs, and Picture, Button and Art copy it at
    /// build time.
    /// </summary>
    internal static Sprite blank;

    /// <summary>A blank one-pixel sprite under its own name.</summary>
    internal static Sprite Sprite(string name)
    {
        // The sprite covers the whole 1 by 1 texture with its pivot at the centre.
        return UnityEngine.Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
    }

    internal static GameObject Go(string name, Transform parent = null, float x = 0f, float y = 0f)
    {
        GameObject go = new GameObject(name);
        // SetParent with false keeps local values and the position is set afterwards, so x and y
        // are always relative to parent, or to the world when parent is null.
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    internal static T Add<T>(string name, Transform parent = null, float x = 0f, float y = 0f) where T : Component
    {
        return Go(name, parent, x, y).AddComponent<T>();
    }

    internal static GameObject Ui(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent, false);
        return go;
    }

    internal static CanvasGroup Group(string name, Transform parent, float alpha = 1f)
    {
        CanvasGroup group = Ui(name, parent).AddComponent<CanvasGroup>();
        group.alpha = alpha;
        // Alpha 0 also makes the group non-interactable and lets clicks pass through it, so a
        // hidden group can't be tapped.
        group.interactable = group.blocksRaycasts = alpha > 0f;
        return group;
    }

    internal static Text Label(string name, Transform parent, string text)
    {
        Text label = Ui(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    internal static Image Picture(string name, Transform parent, bool enabled = true)
    {
        Image image = Ui(name, parent).AddComponent<Image>();
        image.sprite = blank;
        image.enabled = enabled;
        return image;
    }

    /// <summary>A button whose click calls target's method by name, as the scene wires it.</summary>
    internal static Button Button(string name, Transform parent, string label, Object target = null, string method = null)
    {
        GameObject go = Ui(name, parent);
        go.AddComponent<Image>().sprite = blank;
        Button button = go.AddComponent<Button>();
        Label("Text", go.transform, label);
        // Without a target no listener is added; the label is a child named "Text", which
        // Host.Click's label match also finds.
        if (target != null) button.onClick.AddPersistentListener(target, method);
        return button;
    }

    internal static SpriteRenderer Art(string name, Transform parent = null, float x = 0f, float y = 0f)
    {
        SpriteRenderer art = Add<SpriteRenderer>(name, parent, x, y);
        art.sprite = blank;
        return art;
    }

    internal static Camera Camera(float x, float y, float z, bool orthographic = false)
    {
        GameObject go = Go("Main Camera");
        // The tag lets Camera.main find this camera; orthographicSize is always set but only
        // matters when orthographic is true.
        go.tag = TagList.MainCamera;
        go.transform.position = new Vector3(x, y, z);
        Camera camera = go.AddComponent<Camera>();
        camera.orthographic = orthographic;
        camera.orthographicSize = 10f;
        return camera;
    }

    internal static AudioClip Clip(string name, float seconds)
    {
        // The clip is mono, 44,100 Hz and not streamed; the sample count is truncated, so 0.5 s
        // gives 22,050 samples.
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    internal static AudioSource Music(string name, Transform parent, AudioClip clip)
    {
        AudioSource source = Add<AudioSource>(name, parent);
        source.clip = clip;
        source.loop = true;
        return source;
    }

    /// <summary>Builds an object and keeps it as a prefab.</summary>
    internal static GameObject Prefab(string name, Action<GameObject> build)
    {
        // prefab is assigned inside the callback given to Engine.Build and returned once Build
        // returns.
        GameObject prefab = null;
        Engine.Build(() =>
        {
            prefab = new GameObject(name);
            build(prefab);
            Engine.Prefab(prefab);
        });
        return prefab;
    }

    internal static AnimationCurve Curve(float from, float to)
    {
        return AnimationCurve.Linear(0f, from, 1f, to);
    }
}
