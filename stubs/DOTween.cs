// A small working replacement for DOTween (DG.Tweening): sequences of tweens advanced by the frame
// loop, and Transform.DOJump, which really moves the transform along its arcs.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// This stub defines only Linear, unlike DOTween, whose Ease offers many curves.
    /// </summary>
    public enum Ease { Linear }

    public class Tween
    {
        internal static List<Tween> active = new List<Tween>();
        internal float duration, elapsed;
        internal int loops = 1;
        internal bool killed;
        public void Kill() => killed = true;
        internal virtual void Apply(float time) { }

        internal static void Tick(float dt)
        {
            foreach (var t in active.ToArray())
            {
                if (!t.killed)
                {
                    t.elapsed += dt;
                    bool last = t.loops >= 0 && t.elapsed >= t.duration * Math.Max(t.loops, 1);
                    t.Apply(last || t.duration <= 0 ? t.duration : t.elapsed % t.duration);
                    t.killed |= last;
                }
                if (t.killed) active.Remove(t);
            }
        }
    }

    public class Sequence : Tween
    {
        List<Tween> parts = new List<Tween>();
        public Sequence Append(Tween t)
        {
            active.Remove(t);
            parts.Add(t);
            duration += t.duration;
            return this;
        }
        /// <summary>Linear is the only ease here.</summary>
        public Sequence SetEase(Ease ease) => this;
        /// <summary>-1 loops for ever; 0 or 1 plays once.</summary>
        public Sequence SetLoops(int loops)
        {
            this.loops = loops;
            return this;
        }
        public Sequence Play() => this;
        internal override void Apply(float time)
        {
            foreach (var t in parts)
            {
                t.Apply(Math.Clamp(time, 0, t.duration));
                time -= t.duration;
                if (time < 0) break;
            }
        }
    }

    class Jump : Tween
    {
        internal Transform target;
        internal Vector3 from, to;
        internal float power;
        internal int jumps;
        bool begun;
        internal override void Apply(float time)
        {
            if (!target) { killed = true; return; }
            if (!begun) { from = target.position; begun = true; }
            float u = duration > 0 ? time / duration : 1, f = u * jumps % 1;
            target.position = Vector3.Lerp(from, to, u) + Vector3.up * (power * 4 * f * (1 - f));
        }
    }

    public static class DOTween
    {
        /// <summary>
        /// Does nothing in this stub; DOTween sets up its engine here, and on first use if Init was
        /// never called.
        /// </summary>
        public static void Init() { }
        public static Sequence Sequence()
        {
            var s = new Sequence();
            Tween.active.Add(s);
            return s;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            var t = new Jump { target = target, to = endValue, power = jumpPower, jumps = numJumps, duration = duration };
            Tween.active.Add(t);
            return t;
        }
    }
}
