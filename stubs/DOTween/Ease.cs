// Stand-in for DOTween's Ease enum and the easing curves behind it (the values the game names,
// plus OutQuad, the stand-in's default ease for tweens that don't call SetEase).
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        InCubic,
        OutCubic,
        OutBack
    }

    internal static class EaseCurve
    {
        // The default ease of a tween that doesn't call SetEase (punches use Linear).
        public const Ease Default = Ease.OutQuad;

        // Maps linear progress t (0..1) to eased progress; 0 -> 0 and 1 -> 1 for every curve.
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.OutQuad:
                    return 1f - (1f - t) * (1f - t);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                {
                    float u = 1f - t;
                    return 1f - u * u * u;
                }
                case Ease.OutBack:
                {
                    // Overshoots past the end by about 10% before settling.
                    const float s = 1.70158f;
                    float u = t - 1f;
                    return 1f + (s + 1f) * u * u * u + s * u * u;
                }
                default:
                    throw new ArgumentOutOfRangeException("ease");
            }
        }
    }
}
