// Stand-in for DOTween (DG.Tweening): the Ease values the game's scripts name, and the curves behind
// them. Not DOTween: written from the callers, with the usual textbook easing formulas.
using System;

namespace DG.Tweening
{
    /// <summary>The shape of a tween's progress over its duration.</summary>
    public enum Ease
    {
        InQuad,
        OutQuad,
        OutQuint,
        OutCirc,
        OutExpo,
        OutBack
    }

    /// <summary>Maps a tween's linear progress (0 to 1) through an ease.</summary>
    internal static class EaseCurve
    {
        private const float BackOvershoot = 1.70158f;

        /// <summary>The eased progress; 0 gives 0 and 1 gives 1, OutBack passes 1 on the way.</summary>
        public static float Evaluate(Ease ease, float p)
        {
            if (p <= 0f) return 0f;
            if (p >= 1f) return 1f;
            float q = 1f - p;
            switch (ease)
            {
                case Ease.InQuad:
                    return p * p;
                case Ease.OutQuad:
                    return 1f - q * q;
                case Ease.OutQuint:
                    return 1f - q * q * q * q * q;
                case Ease.OutCirc:
                    return (float)Math.Sqrt(1f - q * q);
                case Ease.OutExpo:
                    return 1f - (float)Math.Pow(2, -10f * p);
                case Ease.OutBack:
                    float r = p - 1f;
                    return 1f + r * r * ((BackOvershoot + 1f) * r + BackOvershoot);
                default:
                    return p;
            }
        }
    }
}
