// Stand-in for the Unity engine's player loop, driven by the host (example/): it starts the scene,
// runs frames on a fixed game-time step (scripts, then UniRx's main-thread scheduler, then the
// tweens) and hands the user's taps, pointer presses and keys to the objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UniRx;
using UnityEngine.EventSystems;

namespace UnityEngine;

public static class Engine
{
    /// <summary>
    /// Every frame advances game time by exactly 0.01 s, whereas Unity's frame time varies from
    /// frame to frame.
    /// </summary>
    public const float step = 0.01f;
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static bool running;
    internal static int frame;
    public static bool quit;

    public static void Start()
    {
        running = true;
        Scheduler.DefaultSchedulers.TimeBasedOperations = Scheduler.MainThread;
        foreach (var root in Roots().Where(o => o.activeSelf)) Activate(root, true);
    }

    public static void Reset()
    {
        foreach (var root in Roots()) Destroy(root);
        running = quit = false;
        frame = 0;
        Scheduler.MainThread.Clear();
        DOTween.tweens.Clear();
    }

    static List<GameObject> Roots() => objects.Where(o => o.transform.parent == null).ToList();

    public static void Frame()
    {
        frame++;
        var live = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        foreach (var behaviour in live.Where(b => !b.started))
        {
            behaviour.started = true;
            Call(behaviour, "Start");
        }
        foreach (var behaviour in live.Where(b => b.gameObject.activeInHierarchy)) Call(behaviour, "Update");
        Scheduler.MainThread.Tick();
        foreach (var tween in DOTween.tweens.ToList()) tween.Step(step);
    }

    public static void Run(float seconds)
    {
        for (var end = frame + (int)Math.Round(seconds / step); frame < end && !quit;) Frame();
    }

    public static void Press(KeyCode key)
    {
        Input.down = key;
        Frame();
        Input.down = KeyCode.None;
    }

    // The shown object of that name, unless a CanvasGroup above it blocks raycasts.
    public static GameObject Hit(string name)
    {
        var hit = GameObject.Find(name);
        for (Transform t = hit?.transform; t != null; t = t.parent)
            if (t.GetComponent<CanvasGroup>()?.blocksRaycasts == false) return null;
        return hit;
    }

    /// <summary>
    /// Handlers get null in place of PointerEventData, whereas Unity's event system always passes
    /// one.
    /// </summary>
    public static void PointerDown(GameObject target) => Send<IPointerDownHandler>(target, h => h.OnPointerDown(null));
    public static void PointerUp(GameObject target) => Send<IPointerUpHandler>(target, h => h.OnPointerUp(null));

    public static void Tap(GameObject target)
    {
        PointerDown(target);
        PointerUp(target);
        Send<IPointerClickHandler>(target, h => h.OnPointerClick(null));
    }

    static void Send<T>(GameObject target, Action<T> send) => target.components.OfType<T>().ToList().ForEach(send);

    internal static void Activate(GameObject go, bool on)
    {
        foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToList())
            if (on) Enable(behaviour);
            else if (behaviour.enabledNow)
            {
                behaviour.enabledNow = false;
                Call(behaviour, "OnDisable");
            }
        foreach (var child in go.transform.children.ToList().Where(c => c.gameObject.activeSelf)) Activate(child.gameObject, on);
    }

    internal static void Enable(MonoBehaviour behaviour)
    {
        if (!behaviour.awake)
        {
            behaviour.awake = true;
            Call(behaviour, "Awake");
        }
        if (!behaviour.enabledNow && behaviour.gameObject.activeInHierarchy)
        {
            behaviour.enabledNow = true;
            Call(behaviour, "OnEnable");
        }
    }

    /// <summary>
    /// Destruction happens at once here: OnDisable, then OnDestroy for each object in the subtree,
    /// and the objects leave the list immediately. Unity's Destroy waits until after the current
    /// Update loop.
    /// </summary>
    internal static void Destroy(GameObject go)
    {
        if (!go) return;
        if (running) Activate(go, false);
        foreach (var g in Subtree(go).ToList())
        {
            g.components.OfType<MonoBehaviour>().ToList().ForEach(b => Call(b, "OnDestroy"));
            g.destroyed = true;
            objects.Remove(g);
        }
        go.transform.SetParent(null);
    }

    static IEnumerable<GameObject> Subtree(GameObject go) => go.transform.children.SelectMany(c => Subtree(c.gameObject)).Prepend(go);

    static void Call(MonoBehaviour behaviour, string method)
    {
        try
        {
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(behaviour, null);
        }
        catch (TargetInvocationException e)
        {
            Console.Error.WriteLine($"{behaviour.GetType().Name}.{method}: {e.InnerException}");
        }
    }
}
