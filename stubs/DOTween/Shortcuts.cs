// Stand-in for DOTween (DG.Tweening): DOTween.Sequence, the Transform shortcuts the game calls (DOMove,
// DOScale, DOShakeScale) and the chained settings (SetEase, SetDelay, OnStart, OnComplete, Play,
// Duration). Not DOTween: written from the game's calls.
using System;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Makes sequences.</summary>
    public static class DOTween
    {
        /// <summary>A new empty sequence, playing from this frame.</summary>
        public static Sequence Sequence()
        {
            return new DG.Tweening.Sequence();
        }
    }

    /// <summary>Tweens started on a transform.</summary>
    public static class ShortcutExtensions
    {
        /// <summary>Moves the world position to the end value.</summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new MoveTweener(target, endValue, duration);
        }

        /// <summary>Scales the local scale to the end value.</summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new ScaleTweener(target, endValue, duration);
        }

        /// <summary>Scales the local scale to the end value on all three axes.</summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return new ScaleTweener(target, new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Shakes the local scale around its start value and returns to it: vibrato shakes a second,
        /// fading from the strength to nothing; randomness (degrees, 0 to 180) varies each axis.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness)
        {
            return new ShakeScaleTweener(target, duration, strength, vibrato, randomness);
        }
    }

    /// <summary>Settings chained on a tween; each returns the tween.</summary>
    public static class TweenSettingsExtensions
    {
        /// <summary>Sets the ease (a Tweener's default is OutQuad; a Sequence runs linear).</summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>Waits this many seconds before the tween starts.</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>Called once, when the tween starts after its delay.</summary>
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        /// <summary>Called once, when the tween reaches its end.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    /// <summary>Control and queries on a tween.</summary>
    public static class TweenExtensions
    {
        /// <summary>Plays the tween; tweens here always play from when they are made, so this only returns it.</summary>
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        /// <summary>The tween's length in seconds, without its delay.</summary>
        public static float Duration(this Tween t)
        {
            return t.Length;
        }
    }

    /// <summary>Moves a transform's world position.</summary>
    internal sealed class MoveTweener : Tweener
    {
        private readonly Vector3 to;
        private Vector3 from;

        public MoveTweener(Transform target, Vector3 to, float duration) : base(target, duration)
        {
            this.to = to;
        }

        internal override void Begin()
        {
            if (target != null) from = target.position;
        }

        internal override void Render(float eased)
        {
            if (target != null) target.position = from + (to - from) * eased;
        }
    }

    /// <summary>Scales a transform's local scale.</summary>
    internal sealed class ScaleTweener : Tweener
    {
        private readonly Vector3 to;
        private Vector3 from;

        public ScaleTweener(Transform target, Vector3 to, float duration) : base(target, duration)
        {
            this.to = to;
        }

        internal override void Begin()
        {
            if (target != null) from = target.localScale;
        }

        internal override void Render(float eased)
        {
            if (target != null) target.localScale = from + (to - from) * eased;
        }
    }

    /// <summary>
    /// Shakes a transform's local scale: a chain of points around the start scale, swinging in and
    /// out with a fading amplitude, walked in straight lines and ending on the start scale.
    /// </summary>
    internal sealed class ShakeScaleTweener : Tweener
    {
        private static readonly System.Random random = new System.Random(7);

        private readonly float strength;
        private readonly int vibrato;
        private readonly float randomness;
        private Vector3 from;
        private Vector3[] points;

        public ShakeScaleTweener(Transform target, float duration, float strength, int vibrato, float randomness)
            : base(target, duration)
        {
            this.strength = strength;
            this.vibrato = vibrato;
            this.randomness = Mathf.Clamp(randomness, 0f, 180f);
        }

        internal override void Begin()
        {
            if (target != null) from = target.localScale;
            int count = Math.Max(2, Mathf.RoundToInt(vibrato * duration));
            points = new Vector3[count + 1];
            for (int i = 1; i < count; i++)
            {
                float amplitude = strength * (1f - (float)i / count) * (i % 2 == 1 ? 1f : -1f);
                points[i] = new Vector3(amplitude * Swing(), amplitude * Swing(), amplitude * Swing());
            }
        }

        /// <summary>The share of the swing one axis gets: 1 with no randomness, down to -1 at 180 degrees.</summary>
        private float Swing()
        {
            double degrees = (random.NextDouble() * 2 - 1) * randomness;
            return (float)Math.Cos(degrees * Math.PI / 180);
        }

        internal override void Render(float eased)
        {
            if (target == null) return;
            float along = Mathf.Clamp01(eased) * (points.Length - 1);
            int i = Math.Min((int)along, points.Length - 2);
            float f = along - i;
            target.localScale = from + points[i] + (points[i + 1] - points[i]) * f;
        }
    }
}
