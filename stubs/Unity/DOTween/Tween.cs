// Stand-in of DOTween: Tween, Tweener, Sequence and the per-frame runner over the engine's simulated time.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum LoopType { Restart, Yoyo, Incremental }
    public enum SpiralMode { Expand }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    /// <summary>A tween or a sequence. Its time runs from 0 to duration * loops; a nested one is moved by its sequence.</summary>
    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool relative;
        internal object target;
        internal TweenCallback onStart, onComplete;
        internal Sequence parent;

        internal bool playing = true, started, completed, killed;
        internal float position;
        internal readonly int createdFrame = Time.frameCount;

        internal Tween() { TweenRunner.active.Add(this); }

        internal Tween Root { get { return parent != null ? parent.Root : this; } }
        internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : duration * loops; } }

        /// <summary>Captures start values (on the first move).</summary>
        internal virtual void Startup() { }
        /// <summary>Shows loop number loop at time t into it (0..duration, already turned round for a yoyo's way back).</summary>
        internal abstract void Apply(int loop, float t);
        /// <summary>Back to the start values, as before the first move.</summary>
        internal abstract void Rewind();

        /// <summary>Moves the tween to time t of its whole run, firing its callbacks.</summary>
        internal void Goto(float t)
        {
            if (killed) return;
            if (!started)
            {
                started = true;
                Startup();
                Fire(onStart);
                if (Root.killed) return;
            }
            float full = duration > 0 ? FullDuration : 0f;
            t = Math.Max(0f, Math.Min(t, full));
            position = t;
            bool wasCompleted = completed;
            completed = t >= full;
            int loop = completed ? Math.Max(0, (duration > 0 ? loops : 1) - 1) : (int)(t / duration);
            float local = completed ? duration : t - loop * duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = duration - local;
            Apply(loop, local);
            if (Root.killed || !completed || wasCompleted) return;
            if (parent == null) playing = false;
            Fire(onComplete);
            if (parent == null && completed && !killed) KillNow();
        }

        internal void KillNow()
        {
            killed = true;
            playing = false;
            TweenRunner.active.Remove(this);
        }

        internal static void Fire(TweenCallback callback)
        {
            if (callback != null) Engine.Safe(() => callback());
        }

        /// <summary>True when the object it tweens is gone: the tween then stops silently, as in DOTween's safe mode.</summary>
        internal bool TargetGone { get { return target is UnityEngine.Object o && o == null; } }
    }

    public abstract class Tweener : Tween { }

    /// <summary>A tweener of one value through a getter and a setter.</summary>
    internal sealed class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly T endValue;
        readonly Func<T, T, float, T> evaluate;
        /// <summary>(start, end value given) -> where the tween ends; null: at the value given.</summary>
        internal Func<T, T, T> resolveEnd;
        /// <summary>Adds two values, for SetRelative; null where that has no meaning.</summary>
        internal Func<T, T, T> add;
        T start, end;

        public ValueTweener(object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> evaluate)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = Math.Max(0f, duration);
            this.evaluate = evaluate;
        }

        internal override void Startup()
        {
            if (TargetGone) return;
            start = getter();
            if (resolveEnd != null) end = resolveEnd(start, endValue);
            else end = relative && add != null ? add(start, endValue) : endValue;
        }

        internal override void Apply(int loop, float t)
        {
            if (TargetGone) { Root.KillNow(); return; }
            float f = duration > 0 ? t / duration : 1f;
            // An incremental loop goes on from where the last one ended: the same line, further along.
            if (loopType == LoopType.Incremental && loop > 0) setter(evaluate(start, end, loop + f));
            else setter(f <= 0f ? start : f >= 1f ? end : evaluate(start, end, f));
        }

        internal override void Rewind()
        {
            if (started && !TargetGone) setter(start);
            position = 0f;
            completed = false;
        }
    }

    /// <summary>Tweens and callbacks placed on a time line.</summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public int order;
        }

        readonly List<Item> items = new List<Item>();
        List<Item> sorted;
        float lastTweenAt;
        int lastLoop;
        float lastT = -1f;

        internal Sequence() { }

        internal void AddTween(float at, Tween tween, bool join)
        {
            if (tween == null || tween.parent != null || tween == this) return;
            TweenRunner.active.Remove(tween);
            tween.parent = this;
            if (tween.loops < 0) tween.loops = 1;
            if (join) at = lastTweenAt;
            lastTweenAt = at;
            items.Add(new Item { at = at, tween = tween, order = items.Count });
            duration = Math.Max(duration, at + tween.FullDuration);
            sorted = null;
        }

        internal void AddCallback(float at, TweenCallback callback)
        {
            items.Add(new Item { at = at, callback = callback, order = items.Count });
            sorted = null;
        }

        internal void Prepend(float interval)
        {
            foreach (Item i in items) i.at += interval;
            lastTweenAt += interval;
            duration += interval;
            sorted = null;
        }

        internal void AddInterval(float interval) { duration += interval; }

        List<Item> Sorted { get { return sorted ??= items.OrderBy(i => i.at).ThenBy(i => i.order).ToList(); } }

        internal override void Apply(int loop, float t)
        {
            while (lastLoop < loop)
            {
                bool back = loopType == LoopType.Yoyo && lastLoop % 2 == 1;
                Move(lastT, back ? 0f : duration);
                if (Root.killed) return;
                lastLoop++;
                if (loopType == LoopType.Yoyo) lastT = back ? 0f : duration;
                else { RewindItems(); lastT = -1f; }
            }
            Move(lastT, t);
            lastT = t;
        }

        /// <summary>Brings every item from time `from` to time `to`, firing the callbacks passed on the way.</summary>
        void Move(float from, float to)
        {
            if (to >= from)
            {
                foreach (Item i in Sorted)
                {
                    if (i.callback != null) { if (from < i.at && i.at <= to) Fire(i.callback); }
                    else if (to >= i.at)
                    {
                        float local = Math.Min(to - i.at, i.tween.FullDuration);
                        if (!i.tween.started || local != i.tween.position) i.tween.Goto(local);
                    }
                    if (Root.killed) return;
                }
            }
            else
            {
                foreach (Item i in Enumerable.Reverse(Sorted))
                {
                    if (i.callback != null) { if (to <= i.at && i.at < from) Fire(i.callback); }
                    else if (i.tween.started)
                    {
                        float local = Math.Max(0f, Math.Min(to - i.at, i.tween.FullDuration));
                        if (local != i.tween.position) i.tween.Goto(local);
                    }
                    if (Root.killed) return;
                }
            }
        }

        void RewindItems()
        {
            foreach (Item i in Enumerable.Reverse(Sorted))
                if (i.tween != null) i.tween.Rewind();
        }

        internal override void Rewind()
        {
            RewindItems();
            position = 0f;
            completed = false;
            lastLoop = 0;
            lastT = -1f;
        }
    }

    /// <summary>Advances the playing tweens by Time.deltaTime once a frame.</summary>
    internal static class TweenRunner
    {
        internal static readonly List<Tween> active = new List<Tween>();

        static TweenRunner() { Engine.frameUpdaters.Add(Update); }

        static void Update()
        {
            foreach (Tween t in active.ToList())
            {
                if (t.killed || !t.playing || t.parent != null) continue;
                // A tween made this frame starts (takes its start values) now and moves from the next frame on.
                float dt = t.createdFrame == Time.frameCount && !t.started ? 0f : Time.deltaTime;
                try { t.Goto(t.position + dt); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.KillNow();
                }
            }
        }
    }

    public static class DOTween
    {
        public static Sequence Sequence() { return new Sequence(); }

        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return Tweens.Vector(null, () => getter(), v => setter(v), endValue, duration);
        }

        /// <summary>Nothing to set up in the stand-in.</summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }
    }
}
