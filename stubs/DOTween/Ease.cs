// Stand-in for DOTween's Ease (no DOTween here): the curves the game sets, by Robert Penner's
// formulas as DOTween computes them.
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InBack,
        OutBounce
    }

    internal static class EaseCurves
    {
        /// <summary>
        /// DOTween's default overshoot for the Back curves.
        /// </summary>
        private const float overshoot = 1.70158f;

        /// <summary>
        /// The eased value at t, the fraction of the duration gone (0 to 1): 0 at the start and 1
        /// at the end.
        /// </summary>
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InBack:
                    return t * t * ((overshoot + 1f) * t - overshoot);
                case Ease.OutBounce:
                    return OutBounce(t);
                default:
                    throw new ArgumentOutOfRangeException("ease");
            }
        }

        private static float OutBounce(float t)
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
