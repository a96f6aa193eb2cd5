// Stand-in for DOTween (DG.Tweening): the tweens and sequences that this scene makes. They move
// their values linearly over the engine stand-in's game time, which steps the playing ones each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening;

public enum Ease { Unset }

public class Tween
{
    internal float duration, position;
    internal int loops = 1;
    internal bool playing = true, backwards, autoKill = true, started, completed;
    internal Action begin, onStart, onComplete;
    internal Action<float> apply;

    internal void Step(float deltaTime)
    {
        if (!playing) return;
        if (!started) Begin();
        position += backwards ? -deltaTime : deltaTime;
        if (loops < 0) position %= duration;
        var done = backwards ? position <= 0 : position >= duration;
        Goto(position = Mathf.Clamp(position, 0, duration));
        if (!done) return;
        playing = false;
        if (!backwards) Complete();
        if (autoKill) this.Kill();
    }

    internal void Begin()
    {
        started = true;
        begin?.Invoke();
        onStart?.Invoke();
    }

    internal void Complete()
    {
        completed = true;
        onComplete?.Invoke();
    }

    internal float Eval(float t) => duration <= 0 ? 1f : t / duration;

    internal virtual void Goto(float t) => apply(Eval(t));
}

public class Sequence : Tween
{
    readonly List<(float at, Tween tween)> items = new List<(float, Tween)>();

    public Sequence Insert(float atPosition, Tween tween)
    {
        DOTween.tweens.Remove(tween);
        items.Add((atPosition, tween));
        duration = Math.Max(duration, atPosition + tween.duration);
        return this;
    }

    public Sequence Append(Tween tween) => Insert(duration, tween);

    internal override void Goto(float t)
    {
        t = Eval(t) * duration;
        foreach (var (at, tween) in items.Where(i => t >= i.at || i.tween.started))
        {
            if (!tween.started) tween.Begin();
            tween.Goto(Mathf.Clamp(t - at, 0, tween.duration));
            if (t >= at + tween.duration && !tween.completed) tween.Complete();
        }
    }
}

public static class DOTween
{
    internal static readonly List<Tween> tweens = new List<Tween>();

    public static Sequence Sequence() => Add(new Sequence());

    static T Add<T>(T tween) where T : Tween
    {
        tweens.Add(tween);
        return tween;
    }

    internal static Tween To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
    {
        var start = Vector3.zero;
        return Add(new Tween { duration = duration, begin = () => start = getter(), apply = p => setter(start * (1 - p) + endValue * p) });
    }
}

public static class TweenExtensions
{
    public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
    /// <summary>
    /// The ease is ignored here, and every tween moves linearly; DOTween would apply the ease, with
    /// OutQuad as its default.
    /// </summary>
    public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;
    /// <summary>
    /// Only a negative count is treated apart, as endless looping. Any positive count plays once
    /// here, whereas DOTween repeats the tween that many times.
    /// </summary>
    public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
    public static T OnStart<T>(this T t, Action action) where T : Tween { t.onStart = action; return t; }
    public static T OnComplete<T>(this T t, Action action) where T : Tween { t.onComplete = action; return t; }
    public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
    public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
    public static void PlayForward(this Tween t) => (t.backwards, t.playing) = (false, true);
    public static void PlayBackwards(this Tween t) => (t.backwards, t.playing) = (true, true);

    public static void Kill(this Tween t)
    {
        if (t != null) DOTween.tweens.Remove(t);
    }

    public static Tween DOFade(this CanvasGroup target, float endValue, float duration) =>
        DOTween.To(() => new Vector3(target.alpha, 0, 0), v => target.alpha = v.x, new Vector3(endValue, 0, 0), duration);

    public static Tween DOFade(this Image target, float endValue, float duration) =>
        DOTween.To(() => new Vector3(target.color.a, 0, 0), v => target.color.a = v.x, new Vector3(endValue, 0, 0), duration);

    public static Tween DOScale(this Transform target, Vector3 endValue, float duration) =>
        DOTween.To(() => target.localScale, v => target.localScale = v, endValue, duration);
}
