// Stand-in for DOTween's Ease (DG.Tweening): the ease types as plain curves over 0..1.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Lacks DOTween's Flash, InFlash, OutFlash and InOutFlash eases and its internal members.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine,
        OutSine,
        InOutSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InOutQuart,
        InQuint,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InOutExpo,
        InCirc,
        OutCirc,
        InOutCirc,
        InElastic,
        OutElastic,
        InOutElastic,
        InBack,
        OutBack,
        InOutBack,
        InBounce,
        OutBounce,
        InOutBounce
    }

    internal static class Easing
    {
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f || t >= 1f)
            {
                return t <= 0f ? 0f : 1f;
            }
            if (ease == Ease.Linear)
            {
                return t;
            }
            if (ease == Ease.Unset)
            {
                // Unset always falls back to OutQuad here, whereas DOTween uses its configurable
                // default ease type.
                ease = Ease.OutQuad;
            }
            var family = ((int)ease - 2) / 3;
            switch (((int)ease - 2) % 3)
            {
                case 0:
                    return In(family, t);
                case 1:
                    return 1f - In(family, 1f - t);
                default:
                    return t < 0.5f ? In(family, 2f * t) / 2f : 1f - In(family, 2f - 2f * t) / 2f;
            }
        }

        private static float In(int family, float t)
        {
            switch (family)
            {
                case 0:
                    return 1f - Mathf.Cos(t * Mathf.PI / 2f);
                case 5:
                    return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
                case 6:
                    return 1f - Mathf.Sqrt(1f - t * t);
                case 7:
                    return t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * (t - 1f)) * Mathf.Sin((t - 1.075f) * 2f * Mathf.PI / 0.3f);
                case 8:
                    return t * t * (2.70158f * t - 1.70158f);
                case 9:
                    return 1f - Bounce(1f - t);
                default:
                    return Mathf.Pow(t, family + 1);
            }
        }

        private static float Bounce(float t)
        {
            if (t < 1f / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2f / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
