// Stand-in for DOTween's ShortcutExtensions (no DOTween here): the Transform tweens the game
// starts. They stop, without completing, once the transform is destroyed.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Tweens localScale to endValue.
        /// </summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Tweener tweener = new Tweener<Vector3>(target, () => target.localScale, value => target.localScale = value, Vector3.zero, endValue, duration, LerpVector3);
            DOTween.Add(tweener);
            return tweener;
        }

        /// <summary>
        /// Tweens localScale to endValue on every axis.
        /// </summary>
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// Tweens the world position to endValue.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Tweener tweener = new Tweener<Vector3>(target, () => target.position, value => target.position = value, Vector3.zero, endValue, duration, LerpVector3);
            DOTween.Add(tweener);
            return tweener;
        }

        /// <summary>
        /// Not clamped: InBack goes below 0 on the way.
        /// </summary>
        private static Vector3 LerpVector3(Vector3 from, Vector3 to, float t)
        {
            return from + (to - from) * t;
        }
    }
}
