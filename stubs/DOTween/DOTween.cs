// Stand-in for DOTween's DOTween class and its enums: the list of live tweens, advanced once a
// frame on UnityEngine.Engine.tick with Time.deltaTime; DOTween.To for float and Color values,
// DOTween.Sequence and DOTween.KillAll; the easing curves the game names (plus OutQuad, the
// default).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        OutBack,
        OutBounce
    }

    /// <summary>How a path is drawn between waypoints (straight segments).</summary>
    public enum PathType
    {
        Linear
    }

    /// <summary>How a path tween orients its target; positions are the same in every mode.</summary>
    public enum PathMode
    {
        TopDown2D
    }

    public static class DOTween
    {
        /// <summary>Every live top-level tween (nested ones belong to their sequence), in creation order.</summary>
        private static readonly List<Tween> _tweens = new List<Tween>();

        static DOTween()
        {
            Engine.tick += Update;
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Add(new Tweener(null, duration, t =>
            {
                float start = getter();
                float end = t.isRelative ? start + endValue : endValue;
                t.changeLength = Math.Abs(end - start);
                return e => setter(start + (end - start) * e);
            }));
        }

        public static Tweener To(Func<Color> getter, Action<Color> setter, Color endValue, float duration)
        {
            return Add(new Tweener(null, duration, t =>
            {
                Color start = getter();
                Color end = t.isRelative ? new Color(start.r + endValue.r, start.g + endValue.g, start.b + endValue.b, start.a + endValue.a) : endValue;
                t.changeLength = (float)Math.Sqrt((end.r - start.r) * (end.r - start.r) + (end.g - start.g) * (end.g - start.g)
                    + (end.b - start.b) * (end.b - start.b) + (end.a - start.a) * (end.a - start.a));
                return e => setter(LerpColor(start, end, e));
            }));
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        /// <summary>Kills every tween (sequences take their nested tweens with them); no callbacks run.</summary>
        public static int KillAll()
        {
            int count = _tweens.Count;
            foreach (Tween t in _tweens.ToArray()) t.KillNow();
            _tweens.Clear();
            return count;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            _tweens.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween)
        {
            _tweens.Remove(tween);
        }

        /// <summary>Kills the top-level tweens whose target is that object.</summary>
        internal static int KillByTarget(object target, bool complete)
        {
            int count = 0;
            foreach (Tween t in _tweens.ToArray())
            {
                if (!ReferenceEquals(t.target, target) || !t.active) continue;
                count++;
                if (complete) t.CompleteNow(); else t.KillNow();
            }
            return count;
        }

        /// <summary>One frame: every playing tween advances by Time.deltaTime; one that reaches its end is killed.</summary>
        private static void Update()
        {
            float dt = Time.deltaTime;
            foreach (Tween t in _tweens.ToArray())
            {
                if (!t.active || !t.isPlaying) continue;
                if (t.TargetDestroyed())
                {
                    t.KillNow();
                    continue;
                }
                t.elapsed += dt;
                try
                {
                    t.Goto(t.elapsed);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.KillNow();
                }
                if (t.completed && t.active) t.KillNow();
            }
        }

        internal static Color LerpColor(Color a, Color b, float e)
        {
            return new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
        }

        /// <summary>The eased progress for a linear progress t in 0..1.</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutBack:
                    const float s = 1.70158f;
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.OutBounce:
                    if (t < 1f / 2.75f) return 7.5625f * t * t;
                    if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f;
                    return 7.5625f * t * t + 0.984375f;
                default:
                    return -t * (t - 2f);
            }
        }
    }
}
