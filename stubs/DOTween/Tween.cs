// Stand-in for DOTween (DG.Tweening): Tween, Tweener, Sequence, TweenCallback, and the engine that runs
// them. Not DOTween: written from the game's calls. Every tween plays as soon as it is made and is run
// by the host's frame loop (Host.OnFrame), each frame by Time.deltaTime, so a tween's time is game time:
// one made during a frame starts that frame at time 0 and one made between frames starts with the next.
// OnStart fires when the delay has passed, OnComplete when the end is reached (end values set first).
// A tween whose target has been destroyed stops without callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A callback with no arguments, for OnStart and OnComplete.</summary>
    public delegate void TweenCallback();

    /// <summary>A running animation: a Tweener on one value, or a Sequence of tweens.</summary>
    public abstract class Tween
    {
        internal const float Epsilon = 1e-4f;

        internal float delay;
        internal float duration;
        internal Ease? ease;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;
        internal bool started;
        internal bool completed;
        internal bool killed;
        internal float elapsed;
        internal int bornFrame;
        internal Sequence sequence;

        internal Tween()
        {
            TweenEngine.Add(this);
        }

        /// <summary>The length without the delay.</summary>
        internal virtual float Length
        {
            get { return duration; }
        }

        /// <summary>True when an object the tween still has to change has been destroyed.</summary>
        internal abstract bool TargetGone { get; }

        /// <summary>Reads the start values, when the tween starts.</summary>
        internal abstract void Begin();

        /// <summary>Sets the values for an eased progress (0 to 1; some eases pass 1).</summary>
        internal abstract void Render(float eased);

        /// <summary>
        /// Moves the tween to a time counted from the end of its delay (negative: still waiting),
        /// starting and completing it on the way.
        /// </summary>
        internal void Goto(float time)
        {
            if (completed || killed || time < -Epsilon) return;
            if (!started)
            {
                started = true;
                Begin();
                TweenEngine.Fire(onStart);
            }
            float length = Length;
            bool done = time >= length - Epsilon;
            float p = done ? 1f : Math.Max(0f, time) / length;
            Render(ease.HasValue ? EaseCurve.Evaluate(ease.Value, p) : p);
            if (done)
            {
                completed = true;
                TweenEngine.Fire(onComplete);
            }
        }
    }

    /// <summary>A tween that drives one value of one transform.</summary>
    public abstract class Tweener : Tween
    {
        internal readonly Transform target;

        internal Tweener(Transform target, float duration)
        {
            this.target = target;
            this.duration = duration;
            ease = Ease.OutQuad;
        }

        internal override bool TargetGone
        {
            get { return target == null; }
        }
    }

    /// <summary>Tweens placed on one timeline, played as one tween.</summary>
    public sealed class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        internal Sequence()
        {
        }

        internal override float Length
        {
            get
            {
                float length = 0f;
                foreach (KeyValuePair<float, Tween> item in items)
                    length = Math.Max(length, item.Key + item.Value.delay + item.Value.Length);
                return length;
            }
        }

        internal override bool TargetGone
        {
            get
            {
                foreach (KeyValuePair<float, Tween> item in items)
                    if (!item.Value.completed && item.Value.TargetGone) return true;
                return false;
            }
        }

        /// <summary>Adds a tween after everything already in the sequence.</summary>
        public Sequence Append(Tween t)
        {
            return Insert(Length, t);
        }

        /// <summary>Adds a tween that starts at the given time of the sequence.</summary>
        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || t == this) return this;
            TweenEngine.Remove(t);
            t.sequence = this;
            int index = items.Count;
            while (index > 0 && items[index - 1].Key > atPosition) index--;
            items.Insert(index, new KeyValuePair<float, Tween>(atPosition, t));
            return this;
        }

        internal override void Begin()
        {
        }

        internal override void Render(float eased)
        {
            float time = Math.Min(Math.Max(eased, 0f), 1f) * Length;
            foreach (KeyValuePair<float, Tween> item in items.ToArray())
                item.Value.Goto(time - item.Key - item.Value.delay);
        }
    }

    /// <summary>Runs the live tweens once a frame from the host's frame loop.</summary>
    internal static class TweenEngine
    {
        private static readonly List<Tween> live = new List<Tween>();

        static TweenEngine()
        {
            Host.OnFrame += Update;
            Host.FrameWorkPending.Add(() => live.Exists(t => !t.TargetGone));
        }

        public static void Add(Tween t)
        {
            t.bornFrame = Time.frameCount;
            live.Add(t);
        }

        public static void Remove(Tween t)
        {
            live.Remove(t);
        }

        private static void Update()
        {
            foreach (Tween t in live.ToArray())
            {
                if (!live.Contains(t)) continue;
                if (t.TargetGone)
                {
                    t.killed = true;
                    live.Remove(t);
                    continue;
                }
                if (t.bornFrame != Time.frameCount) t.elapsed += Time.deltaTime;
                t.Goto(t.elapsed - t.delay);
                if (t.completed) live.Remove(t);
            }
        }

        /// <summary>Calls a tween callback; an exception is logged, as the tween goes on.</summary>
        public static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
