// Stand-in for DOTween (DG.Tweening): a small working replacement. Tweens move a Transform's
// position, anchored position or rotation over game time, one EngineLoop frame at a time (every
// ease is linear), loop (Restart, Yoyo, Incremental; -1 forever), call onComplete after their last
// loop, and stop silently when their target is destroyed or killed. A tween appended to a Sequence
// is driven by it only.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Unset,
        Linear
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal float duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool autoKill = true;
        internal Sequence owner;
        internal bool started;
        internal bool alive = true;
        internal float elapsed;

        internal Tween(float duration)
        {
            this.duration = duration;
            DOTween.active.Add(this);
        }

        /// <summary>Length of all loops; a single loop inside a sequence when looping forever.</summary>
        internal float FullDuration => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal abstract bool TargetGone { get; }

        /// <summary>Captures start values; called on the first move.</summary>
        internal abstract void Startup();

        /// <summary>Puts the target where loop number loop (from 0) is, at fraction t of the way.</summary>
        internal abstract void Apply(int loop, float t);

        /// <summary>Stops the tween; with complete, a tween with a last loop first jumps to its end and
        /// calls onComplete (as in DOTween, completing has no effect when it loops forever).</summary>
        public void Kill(bool complete = false)
        {
            if (!alive || owner != null)
                return;
            alive = false;
            if (complete && loops >= 0 && !TargetGone)
            {
                Goto(FullDuration);
                DOTween.Complete(this);
            }
        }

        /// <summary>Moves the target to where the tween is after pos seconds.</summary>
        internal void Goto(float pos)
        {
            if (!started)
            {
                started = true;
                Startup();
            }
            int loop = duration > 0 ? (int)(pos / duration) : 0;
            float t = duration > 0 ? pos / duration - loop : 1;
            if (loops >= 0 && loop >= loops)
            {
                loop = Math.Max(loops - 1, 0);
                t = 1;
            }
            Apply(loop, loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - t : t);
        }
    }

    public class Tweener : Tween
    {
        internal readonly Transform target;
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Func<Vector3, Vector3> changeFrom;
        readonly bool blendable;
        Vector3 start;
        Vector3 change;
        Vector3 applied;

        /// <summary>changeFrom gives the whole change from the start value; a blendable tween adds its
        /// change to whatever the value is, so others may move the same target.</summary>
        internal Tweener(Transform target, float duration, Func<Vector3> getter, Action<Vector3> setter,
            Func<Vector3, Vector3> changeFrom, bool blendable) : base(duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.changeFrom = changeFrom;
            this.blendable = blendable;
        }

        internal override bool TargetGone => target == null;

        internal override void Startup()
        {
            start = getter();
            change = changeFrom(start);
        }

        internal override void Apply(int loop, float t)
        {
            Vector3 offset = change * ((loopType == LoopType.Incremental ? loop : 0) + t);
            setter(blendable ? getter() + offset - applied : start + offset);
            applied = offset;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(Tween tween, float at)> items = new List<(Tween, float)>();

        internal Sequence() : base(0) { }

        public Sequence Append(Tween t)
        {
            t.owner = this;
            items.Add((t, duration));
            duration += t.loops < 0 ? t.duration : t.FullDuration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        internal override bool TargetGone => items.Exists(i => i.tween.TargetGone);

        internal override void Startup() { }

        internal override void Apply(int loop, float t)
        {
            float local = t * duration;
            for (int i = items.Count - 1; i >= 0; i--)
                if (items[i].tween.started && local < items[i].at)
                    items[i].tween.Goto(0);
            foreach (var (tween, at) in items)
                if (local >= at)
                    tween.Goto(Math.Min(local - at, tween.loops < 0 ? tween.duration : tween.FullDuration));
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence() => new Sequence();

        /// <summary>One frame: moves every running tween that is not in a sequence by dt seconds.</summary>
        internal static void Tick(float dt)
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.owner != null)
                {
                    active.Remove(t);   // driven by its sequence from now on
                    continue;
                }
                if (!t.alive || t.TargetGone)
                {
                    t.alive = false;
                    active.Remove(t);
                    continue;
                }
                t.elapsed += dt;
                if (t.elapsed < t.FullDuration - 1e-5f)
                {
                    t.Goto(t.elapsed);
                    continue;
                }
                t.Goto(t.FullDuration);
                active.Remove(t);
                t.alive = !t.autoKill;
                Complete(t);
            }
        }

        internal static void Complete(Tween t)
        {
            if (t.onComplete != null)
                EngineLoop.Safely(() => t.onComplete());
        }

        internal static void Clear()
        {
            foreach (Tween t in active)
                t.alive = false;
            active.Clear();
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMoveY(this Transform target, float endValue, float duration) =>
            new Tweener(target, duration, () => target.position, v => target.position = new Vector3(target.position.x, v.y, target.position.z),
                s => new Vector3(0, endValue - s.y, 0), false);

        /// <summary>Turns eulerAngles to endValue; Fast takes the short way round (at most 180 degrees an axis).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            new Tweener(target, duration, () => target.eulerAngles, v => target.eulerAngles = v,
                s => mode == RotateMode.Fast ? new Vector3(Shortest(endValue.x - s.x), Shortest(endValue.y - s.y), Shortest(endValue.z - s.z)) : endValue - s,
                false);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            new Tweener(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = new Vector2(v.x, target.anchoredPosition.y),
                s => new Vector3(endValue - s.x, 0, 0), false);

        /// <summary>Kills every running tween of this target, as Kill(complete) does.</summary>
        public static void DOKill(this Component target, bool complete = false)
        {
            foreach (Tween t in DOTween.active.ToArray())
            {
                if (t is Tweener tweener && tweener.target == target.transform)
                {
                    t.Kill(complete);
                }
            }
        }

        public static Tweener DOBlendableMoveBy(this Transform target, Vector3 byValue, float duration) =>
            new Tweener(target, duration, () => target.position, v => target.position = v, s => byValue, true);

        static float Shortest(float degrees)
        {
            degrees %= 360;
            return degrees > 180 ? degrees - 360 : degrees <= -180 ? degrees + 360 : degrees;
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>loops -1 is forever. Set before the tween starts.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>Every ease moves linearly here.</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

        /// <summary>There is no time scale here, so independent update changes nothing.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => t;

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            t.autoKill = autoKillOnCompletion;
            return t;
        }
    }
}
