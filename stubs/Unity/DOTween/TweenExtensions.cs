// Stand-in of DOTween: the control and settings methods of tweens and sequences (null-safe, as extension methods are).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && !t.killed && t.parent == null) t.playing = true;
            return t;
        }

        /// <summary>Back to the start values, then plays from the start.</summary>
        public static void Restart(this Tween t)
        {
            if (t == null || t.killed || t.parent != null) return;
            t.Rewind();
            t.playing = true;
        }

        /// <summary>Kills the tween; with complete, first sends it to its end (not for endless loops).</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed || t.parent != null) return;
            if (complete && t.loops >= 0) t.Goto(t.FullDuration);
            t.KillNow();
        }

        public static float Duration(this Tween t, bool includeLoops = true)
        {
            if (t == null) return 0f;
            return includeLoops ? t.FullDuration : t.duration;
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>loops -1: without end.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t == null || t.started) return t;
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>The end value is taken as an offset from the start value.</summary>
        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (t != null && !t.started) t.relative = true;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t) { s?.AddTween(s.duration, t, false); return s; }
        /// <summary>At the time of the last tween appended, joined or inserted.</summary>
        public static Sequence Join(this Sequence s, Tween t) { s?.AddTween(0f, t, true); return s; }
        public static Sequence Insert(this Sequence s, float atPosition, Tween t) { s?.AddTween(atPosition, t, false); return s; }
        public static Sequence AppendInterval(this Sequence s, float interval) { s?.AddInterval(interval); return s; }
        public static Sequence PrependInterval(this Sequence s, float interval) { s?.Prepend(interval); return s; }
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s?.AddCallback(s.duration, callback); return s; }
    }

    /// <summary>Makes the tweeners of the shortcuts: the value kinds and how each moves between its ends.</summary>
    internal static class Tweens
    {
        public static ValueTweener<float> Float(object target, Func<float> get, Action<float> set, float end, float duration, bool snapping = false)
        {
            Action<float> setter = snapping ? v => set((float)Math.Round(v)) : set;
            return new ValueTweener<float>(target, get, setter, end, duration, (a, b, f) => a + (b - a) * f) { add = (a, b) => a + b };
        }

        public static ValueTweener<Vector3> Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snapping = false)
        {
            Action<Vector3> setter = snapping ? v => set(Snap(v)) : set;
            return new ValueTweener<Vector3>(target, get, setter, end, duration, Vector3.LerpUnclamped) { add = (a, b) => a + b };
        }

        public static ValueTweener<Color> Color(object target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            return new ValueTweener<Color>(target, get, set, end, duration,
                (a, b, f) => new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f));
        }

        public static ValueTweener<Quaternion> Rotation(object target, Func<Quaternion> get, Action<Quaternion> set, Quaternion end, float duration)
        {
            return new ValueTweener<Quaternion>(target, get, set, end, duration,
                (a, b, f) => Quaternion.Euler(Vector3.LerpUnclamped(a.eulerAngles, b.eulerAngles, f)));
        }

        /// <summary>Writes the characters of the end text one by one.</summary>
        public static ValueTweener<string> Text(object target, Func<string> get, Action<string> set, string end, float duration)
        {
            return new ValueTweener<string>(target, get, set, end ?? "", duration,
                (a, b, f) => b.Substring(0, Math.Max(0, Math.Min(b.Length, (int)(b.Length * f)))));
        }

        /// <summary>Shakes out from the start value by punch and dies down back to it: vibrato + 1 half swings.</summary>
        public static ValueTweener<Vector3> Punch(object target, Func<Vector3> get, Action<Vector3> set, Vector3 punch, float duration, int vibrato, float elasticity, bool snapping = false)
        {
            Action<Vector3> setter = snapping ? v => set(Snap(v)) : set;
            int swings = Math.Max(0, vibrato) + 1;
            return new ValueTweener<Vector3>(target, get, setter, punch, duration,
                (start, end, f) => start + punch * ((1f - f) * Mathf.Sin(f * Mathf.PI * swings)))
            { resolveEnd = (start, _) => start };
        }

        /// <summary>A straight line to the end value with numJumps arcs of height jumpPower on y, ending exactly at the end value.</summary>
        public static Sequence Jump(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float jumpPower, int numJumps, float duration, bool snapping)
        {
            Action<Vector3> setter = snapping ? v => set(Snap(v)) : set;
            int jumps = Math.Max(1, numJumps);
            var move = new ValueTweener<Vector3>(target, get, setter, end, duration, (a, b, f) =>
            {
                float g = f * jumps % 1f;
                return Vector3.LerpUnclamped(a, b, f) + Vector3.up * (jumpPower * 4f * g * (1f - g));
            });
            var s = new Sequence { target = target };
            s.AddTween(0f, move, false);
            return s;
        }

        /// <summary>Circles round the axis (default forward) with a radius growing by speed a second, frequency turns a second, and drifts depth along the axis.</summary>
        public static ValueTweener<Vector3> Spiral(object target, Func<Vector3> get, Action<Vector3> set, float duration, Vector3? axis, float speed, float frequency, float depth, bool snapping)
        {
            Vector3 a = (axis ?? Vector3.forward).normalized;
            if (a == Vector3.zero) a = Vector3.forward;
            Vector3 u = Cross(a, Math.Abs(a.y) < 0.99f ? Vector3.up : Vector3.right).normalized;
            Vector3 v = Cross(a, u);
            Func<float, Vector3> offset = f =>
            {
                float time = f * duration, angle = 2f * Mathf.PI * frequency * time;
                return (u * Mathf.Cos(angle) + v * Mathf.Sin(angle) - u) * (speed * time) + a * (depth * f);
            };
            Action<Vector3> setter = snapping ? p => set(Snap(p)) : set;
            return new ValueTweener<Vector3>(target, get, setter, Vector3.zero, duration, (start, end, f) => start + offset(f))
            { resolveEnd = (start, _) => start + offset(1f) };
        }

        static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        static Vector3 Snap(Vector3 v) { return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)); }
    }
}
