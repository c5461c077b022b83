// Stand-in for DOTween's DG.Tweening.DOTween (no DOTween here): the tweens in play, advanced once
// a frame by the engine stand-in's loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        /// <summary>
        /// Tweens a value from startValue to endValue, handing each step to setter.
        /// </summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            Tweener tweener = new Tweener<float>(null, null, value => setter(value), startValue, endValue, duration, (from, to, t) => from + (to - from) * t);
            Add(tweener);
            return tweener;
        }

        /// <summary>
        /// Advances every tween by this frame's time: scaled, or unscaled for SetUpdate(true).
        /// Tweens made during the call start on the next one.
        /// </summary>
        public static void Tick()
        {
            if (tweens.Count == 0)
            {
                return;
            }
            List<Tween> current = new List<Tween>(tweens);
            for (int i = 0; i < current.Count; i++)
            {
                Tween tween = current[i];
                if (tween.isSequenced || !tween.isActive)
                {
                    tweens.Remove(tween);
                    continue;
                }
                float deltaTime = tween.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
                if (!tween.Goto(tween.position + deltaTime))
                {
                    tweens.Remove(tween);
                }
            }
        }

        /// <summary>
        /// Drops every tween without completing it.
        /// </summary>
        internal static void Reset()
        {
            tweens.Clear();
        }

        internal static void Add(Tween tween)
        {
            tweens.Add(tween);
        }
    }
}
