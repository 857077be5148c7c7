// What a scene's hierarchy gives a script: the objects its inspector fields point at. Scenes are not
// written, so the start makes them in code: Kit.Add creates an object with its script, fills the script's
// unset references to engine parts (panels, texts, buttons, sliders, images, renderers, audio...) with
// plain child objects named after the field, then wakes it; the scene code wires the game's own objects.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Kit
{
    static readonly Assembly engine = typeof(GameObject).Assembly;

    /// <summary>A scene object with its script, its engine references filled, set up, then woken.</summary>
    public static T Add<T>(string name, Transform parent = null, Action<T> setup = null) where T : Component
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        T component = go.AddComponent<T>();
        Fill(component);
        setup?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    /// <summary>A plain object (a panel, a holder) under a parent.</summary>
    public static GameObject Child(Transform parent, string name, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>A prefab made in code, loadable from Resources at that path; its scripts run only in its copies.</summary>
    public static T Prefab<T>(string path, Action<T> setup = null) where T : Component
    {
        GameObject go = EngineHost.CreatePrefab(path.Substring(path.LastIndexOf('/') + 1));
        T component = go.AddComponent<T>();
        Fill(component);
        setup?.Invoke(component);
        if (path.Contains("/")) Resources.Register(path, go);
        return component;
    }

    /// <summary>The panel's exit clip: once its Animator's "Exit" trigger is set, the clip plays and its last event calls
    /// method (by default AnimationDisable.DisableAfterAnimation, given to the panel, which switches it off).</summary>
    public static void ExitClip(GameObject panel, string method = "DisableAfterAnimation")
    {
        if (method == "DisableAfterAnimation" && panel.GetComponent<AnimationDisable>() == null)
            panel.AddComponent<AnimationDisable>();
        ClipEnd(panel, method, "Exit");
    }

    /// <summary>A clip whose last event calls method: played once the Animator's trigger is set, or, with no trigger,
    /// each time the object is shown (an intro).</summary>
    public static ClipEndEvent ClipEnd(GameObject go, string method, string trigger = null)
    {
        ClipEndEvent clip = go.AddComponent<ClipEndEvent>();
        clip.method = method;
        clip.trigger = trigger;
        return clip;
    }

    /// <summary>Each button under root plays the press sound, as the scene's buttons carry it (ButtonPressSound).</summary>
    public static void ButtonSounds(GameObject root)
    {
        foreach (Button button in root.GetComponentsInChildren<Button>(true))
            if (button.GetComponent<ButtonPressSound>() == null)
                button.gameObject.AddComponent<ButtonPressSound>();
    }

    /// <summary>Parts a script's fields hold, moved under the object they belong to in the scene's hierarchy.</summary>
    public static void Parent(Transform parent, params Component[] parts)
    {
        foreach (Component part in parts)
            part.transform.SetParent(parent, false);
    }

    public static void Parent(Transform parent, params GameObject[] parts)
    {
        foreach (GameObject part in parts)
            part.transform.SetParent(parent, false);
    }

    /// <summary>A button on the object, calling action when pressed.</summary>
    public static Button Press(GameObject go, UnityEngine.Events.UnityAction action)
    {
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(action);
        return button;
    }

    /// <summary>Fills each unset serialized reference of a script to an engine part with a child object holding it.</summary>
    public static void Fill(Component component)
    {
        for (Type t = component.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.IsStatic || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsNotSerialized) continue;
                if (f.IsDefined(typeof(HideInInspector), false)) continue; // set by the script itself, not by the scene
                if (f.GetValue(component) is UnityEngine.Object existing && existing != null) continue;
                Type ft = f.FieldType;
                if (ft == typeof(GameObject))
                {
                    GameObject panel = Child(component.transform, f.Name, false);
                    panel.AddComponent<RectTransform>();
                    panel.AddComponent<Animator>();
                    panel.AddComponent<CanvasGroup>();
                    f.SetValue(component, panel);
                }
                else if (ft == typeof(Transform) || ft == typeof(RectTransform))
                {
                    GameObject holder = Child(component.transform, f.Name);
                    f.SetValue(component, ft == typeof(RectTransform) ? holder.AddComponent<RectTransform>() : holder.transform);
                }
                else if (typeof(Component).IsAssignableFrom(ft) && !ft.IsAbstract && ft.Assembly != component.GetType().Assembly
                    && ft.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    GameObject holder = Child(component.transform, f.Name);
                    f.SetValue(component, holder.AddComponent(ft));
                }
            }
    }
}

/// <summary>Stands for a button's OnClick entry set in the inspector: it calls the named method of its own
/// object's scripts when the button is pressed. Unlike a listener added in code, it is kept by Instantiate,
/// as Unity keeps persistent calls.</summary>
public class ButtonCall : MonoBehaviour
{
    public string method;

    void Awake()
    {
        Button button = GetComponent<Button>();
        if (button != null) button.onClick.AddListener(() => SendMessage(method));
    }
}

/// <summary>Stands for an animation event at the end of a clip: the named method of its object's scripts is called once
/// the clip has played (clipLength, in real seconds: the menus animate paused). The clip plays each time the object is
/// shown (an intro), or, with a trigger, once the object's Animator has that trigger set (the transition takes it).
/// Like the Animator, it starts afresh each time its object is shown: a trigger set while it was off is dropped.</summary>
public class ClipEndEvent : MonoBehaviour
{
    public string method;
    public float clipLength = 0.5f;
    public string trigger;

    void OnEnable()
    {
        if (string.IsNullOrEmpty(trigger)) StartCoroutine(Play());
        else GetComponent<Animator>().ResetTrigger(trigger);
    }

    void Update()
    {
        if (string.IsNullOrEmpty(trigger)) return;
        Animator animator = GetComponent<Animator>();
        if (!animator.GetBool(trigger)) return;
        animator.ResetTrigger(trigger);
        StartCoroutine(Play());
    }

    IEnumerator Play()
    {
        yield return new WaitForSecondsRealtime(clipLength);
        SendMessage(method);
    }
}
