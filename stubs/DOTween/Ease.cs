// Replacement of DOTween's eases (DG.Tweening.Ease): the usual easing equations, from 0 to 1.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Unlike DOTween's Ease, this has no Flash eases and no internal values, so code that uses
    /// them will not compile against it.
    /// </summary>
    public enum Ease
    {
        Unset,
        Linear,
        InSine, OutSine, InOutSine,
        InQuad, OutQuad, InOutQuad,
        InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart,
        InQuint, OutQuint, InOutQuint,
        InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc,
        InElastic, OutElastic, InOutElastic,
        InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce,
    }

    static class Easing
    {
        /// <summary>
        /// This value is fixed here; DOTween lets the overshoot argument of SetEase replace it.
        /// </summary>
        const float Overshoot = 1.70158f;
        const float HalfPi = (float)(Math.PI / 2);

        static float Pow(float x, float y) { return (float)Math.Pow(x, y); }
        static float Sin(float x) { return (float)Math.Sin(x); }
        static float Cos(float x) { return (float)Math.Cos(x); }
        static float Sqrt(float x) { return (float)Math.Sqrt(x); }

        /// <summary>Applies an In ease on the two halves, for the InOut eases.</summary>
        static float InOut(Func<float, float> easeIn, float t)
        {
            return t < 0.5f ? easeIn(t * 2f) / 2f : 1f - easeIn((1f - t) * 2f) / 2f;
        }

        static float Out(Func<float, float> easeIn, float t)
        {
            return 1f - easeIn(1f - t);
        }

        static float Elastic(float t)
        {
            if (t <= 0f || t >= 1f)
                return t <= 0f ? 0f : 1f;
            return -Pow(2f, 10f * (t - 1f)) * Sin((t - 1.075f) * (float)(2 * Math.PI) / 0.3f);
        }

        static float Bounce(float t)
        {
            // The Out form: falls and bounces to rest at 1.
            if (t < 1f / 2.75f)
                return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }

        static float Back(float t) { return t * t * ((Overshoot + 1f) * t - Overshoot); }
        static float Sine(float t) { return 1f - Cos(t * HalfPi); }
        static float Expo(float t) { return t <= 0f ? 0f : Pow(2f, 10f * (t - 1f)); }
        static float Circ(float t) { return 1f - Sqrt(1f - t * t); }
        static float Quad(float t) { return t * t; }
        static float Cubic(float t) { return t * t * t; }
        static float Quart(float t) { return t * t * t * t; }
        static float Quint(float t) { return t * t * t * t * t; }
        static float BounceIn(float t) { return 1f - Bounce(1f - t); }

        public static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease) {
            case Ease.Linear: return t;
            case Ease.InSine: return Sine(t);
            case Ease.OutSine: return Out(Sine, t);
            case Ease.InOutSine: return InOut(Sine, t);
            case Ease.InQuad: return Quad(t);
            case Ease.InOutQuad: return InOut(Quad, t);
            case Ease.InCubic: return Cubic(t);
            case Ease.OutCubic: return Out(Cubic, t);
            case Ease.InOutCubic: return InOut(Cubic, t);
            case Ease.InQuart: return Quart(t);
            case Ease.OutQuart: return Out(Quart, t);
            case Ease.InOutQuart: return InOut(Quart, t);
            case Ease.InQuint: return Quint(t);
            case Ease.OutQuint: return Out(Quint, t);
            case Ease.InOutQuint: return InOut(Quint, t);
            case Ease.InExpo: return Expo(t);
            case Ease.OutExpo: return Out(Expo, t);
            case Ease.InOutExpo: return InOut(Expo, t);
            case Ease.InCirc: return Circ(t);
            case Ease.OutCirc: return Out(Circ, t);
            case Ease.InOutCirc: return InOut(Circ, t);
            case Ease.InElastic: return Elastic(t);
            case Ease.OutElastic: return Out(Elastic, t);
            case Ease.InOutElastic: return InOut(Elastic, t);
            case Ease.InBack: return Back(t);
            case Ease.OutBack: return Out(Back, t);
            // InOutBack uses the plain overshoot here, whereas DOTween scales it by 1.525, so this
            // overshoots less.
            case Ease.InOutBack: return InOut(Back, t);
            case Ease.InBounce: return BounceIn(t);
            case Ease.OutBounce: return Bounce(t);
            case Ease.InOutBounce: return InOut(BounceIn, t);
            default: return Out(Quad, t);
            }
        }
    }
}
