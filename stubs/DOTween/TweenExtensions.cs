// Stand-in for DOTween's TweenExtensions and TweenSettingsExtensions: Play, Kill, Complete and
// IsPlaying (all safe on a null tween, as the game calls them on tweens not made yet), and the
// chained settings SetEase, SetDelay, SetRelative, SetSpeedBased, OnStart, OnUpdate, OnComplete
// and OnWaypointChange. A tween inside a sequence is controlled only through its sequence.
using System;

namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && t.sequence == null) t.isPlaying = true;
            return t;
        }

        /// <summary>Stops the tween for good; with complete it first jumps to its end and runs its callbacks.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.sequence != null) return;
            if (complete) t.CompleteNow(); else t.KillNow();
        }

        /// <summary>Jumps to the end (starting it first if needed), runs its callbacks and kills it.</summary>
        public static void Complete(this Tween t)
        {
            if (t == null || !t.active || t.sequence != null) return;
            t.CompleteNow();
        }

        /// <summary>True from Play until the tween ends or is killed (its delay included).</summary>
        public static bool IsPlaying(this Tween t)
        {
            if (t == null || !t.active) return false;
            if (t.sequence != null) return t.sequence.isPlaying && !t.completed;
            return t.isPlaying;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tweener
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>The end value is taken as an offset from the value the tween starts at.</summary>
        public static T SetRelative<T>(this T t) where T : Tweener
        {
            t.isRelative = true;
            return t;
        }

        /// <summary>The duration given is read as units per second.</summary>
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tweener
        {
            t.isSpeedBased = isSpeedBased;
            return t;
        }

        public static T OnStart<T>(this T t, Action action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, Action action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>For a path tween: called with the index of each waypoint reached, 0 at the start.</summary>
        public static T OnWaypointChange<T>(this T t, Action<int> action) where T : Tweener
        {
            t.onWaypointChange = action;
            return t;
        }
    }
}
