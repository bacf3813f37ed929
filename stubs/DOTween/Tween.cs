// Stand-in for DOTween's Tween, Tweener and Sequence: a tween waits for Play(), waits out its
// delay, reads its start values when it starts (OnStart), moves its value each frame through its
// ease (OnUpdate), and on reaching its end runs OnComplete and is killed. A tween put in a
// sequence is driven by the sequence's timeline instead and cannot be played or killed alone.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public abstract class Tween
    {
        /// <summary>The object the tween animates (a Transform or SpriteRenderer), null for DOTween.To.</summary>
        internal object target;
        internal float delay;
        internal bool active = true;
        internal bool isPlaying;
        internal bool started;
        internal bool completed;
        /// <summary>Time since Play, delay included (top-level tweens).</summary>
        internal float elapsed;
        internal Sequence sequence;
        internal Action onStart, onUpdate, onComplete;

        internal abstract float Duration { get; }
        internal abstract void Startup();
        internal abstract void Apply(float position);

        internal bool TargetDestroyed()
        {
            return target is UnityEngine.Object o && o == null;
        }

        /// <summary>Moves the tween to time t after it began (delay included), running its callbacks.</summary>
        internal void Goto(float t)
        {
            if (completed || !active || t < delay) return;
            if (!started)
            {
                started = true;
                Startup();
                onStart?.Invoke();
                if (!active) return;
            }
            float position = Math.Min(t - delay, Duration);
            Apply(position);
            onUpdate?.Invoke();
            if (position >= Duration && !completed)
            {
                completed = true;
                onComplete?.Invoke();
            }
        }

        internal void CompleteNow()
        {
            Goto(float.PositiveInfinity);
            KillNow();
        }

        internal virtual void KillNow()
        {
            active = false;
            isPlaying = false;
            DOTween.Remove(this);
        }
    }

    public class Tweener : Tween
    {
        private readonly Func<Tweener, Action<float>> _setup;
        private Action<float> _apply;
        private float _duration;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative;
        internal bool isSpeedBased;
        /// <summary>Size of the change (distance, path length), set by the setup; used by speed-based tweens.</summary>
        internal float changeLength = -1f;
        internal Action<int> onWaypointChange;

        /// <summary>setup runs when the tween starts: it reads the start values and returns the setter for an eased progress.</summary>
        internal Tweener(object target, float duration, Func<Tweener, Action<float>> setup)
        {
            this.target = target;
            _duration = duration;
            _setup = setup;
        }

        internal override float Duration { get { return _duration; } }

        internal override void Startup()
        {
            _apply = _setup(this);
            // A speed-based tween was given units per second: its duration is the change over that speed.
            if (isSpeedBased && changeLength >= 0f) _duration = _duration > 0f ? changeLength / _duration : 0f;
        }

        internal override void Apply(float position)
        {
            if (TargetDestroyed()) return;
            _apply(DOTween.Evaluate(ease, _duration > 0f ? position / _duration : 1f));
        }
    }

    public sealed class Sequence : Tween
    {
        private class Item
        {
            public float at;
            public Tween tween;
            public Action callback;
            public bool fired;
        }

        private readonly List<Item> _items = new List<Item>();
        private float _duration;

        internal Sequence() { }

        internal override float Duration { get { return _duration; } }

        public Sequence Append(Tween t)
        {
            return Insert(_duration, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || !t.active || t.sequence != null || t == this) return this;
            DOTween.Remove(t);
            t.sequence = this;
            t.isPlaying = false;
            Add(new Item { at = atPosition, tween = t });
            _duration = Math.Max(_duration, atPosition + t.delay + t.Duration);
            return this;
        }

        public Sequence InsertCallback(float atPosition, Action callback)
        {
            Add(new Item { at = atPosition, callback = callback });
            _duration = Math.Max(_duration, atPosition);
            return this;
        }

        /// <summary>Items are kept in time order (same times in the order they were added).</summary>
        private void Add(Item item)
        {
            int index = _items.FindIndex(x => x.at > item.at);
            _items.Insert(index < 0 ? _items.Count : index, item);
        }

        internal override void Startup() { }

        /// <summary>Everything placed at or before the position runs: callbacks once, tweens at their own time.</summary>
        internal override void Apply(float position)
        {
            for (int i = 0; i < _items.Count && active; i++)
            {
                Item item = _items[i];
                if (position < item.at) continue;
                if (item.callback != null)
                {
                    if (item.fired) continue;
                    item.fired = true;
                    item.callback();
                }
                else if (!item.tween.TargetDestroyed())
                {
                    item.tween.Goto(position - item.at);
                }
            }
        }

        internal override void KillNow()
        {
            base.KillNow();
            foreach (Item item in _items)
            {
                if (item.tween != null) item.tween.active = false;
            }
        }
    }
}
