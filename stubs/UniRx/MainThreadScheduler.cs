// Replaces UniRx's Unity bridge (UnityEngineBridge): the main-thread scheduler on the engine
// stand-in's game time and frames (the engine runs it each frame), and TimerFrame over it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UniRx;

public enum FrameCountType { Update }

public static partial class Observable
{
    /// <summary>
    /// frameCountType is ignored, and the enum holds only Update, whereas UniRx can also count
    /// FixedUpdate or EndOfFrame frames.
    /// </summary>
    public static IObservable<long> TimerFrame(int dueTimeFrameCount, FrameCountType frameCountType = FrameCountType.Update) =>
        Create<long>(observer => Scheduler.MainThread.Schedule(0f, Time.frameCount + dueTimeFrameCount, () =>
        {
            observer.OnNext(0);
            observer.OnCompleted();
        }));
}

public static partial class Scheduler
{
    public static readonly MainThreadScheduler MainThread = new MainThreadScheduler();

    public class MainThreadScheduler : IScheduler
    {
        readonly List<(float time, int frame, Action action, BooleanDisposable cancel)> queue = new();

        public DateTimeOffset Now => DateTimeOffset.UnixEpoch.AddSeconds(Time.time);

        public IDisposable Schedule(Action action) => Schedule(TimeSpan.Zero, action);

        public IDisposable Schedule(TimeSpan dueTime, Action action) => Schedule(Time.time + (float)dueTime.TotalSeconds, 0, action);

        internal IDisposable Schedule(float time, int frame, Action action)
        {
            var cancel = new BooleanDisposable();
            queue.Add((time, frame, action, cancel));
            return cancel;
        }

        internal void Tick()
        {
            var due = queue.Where(w => w.time <= Time.time + 0.0001f && w.frame <= Time.frameCount).ToList();
            queue.RemoveAll(due.Contains);
            foreach (var work in due.Where(w => !w.cancel.IsDisposed)) work.action();
        }

        internal void Clear() => queue.Clear();
    }
}
