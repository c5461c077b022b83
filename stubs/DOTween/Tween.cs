// Stand-in for DOTween's Tween, Tweener and Sequence (no DOTween here): a tween runs for its delay
// and duration, ends on the exact end value and then calls onComplete.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void DOSetter<T>(T pNewValue);

    public abstract class Tween
    {
        public TweenCallback onComplete;

        internal float delay;
        internal bool isIndependentUpdate;
        internal bool hasEase;
        internal Ease ease;

        /// <summary>
        /// The tween's time, delay included.
        /// </summary>
        internal float position;

        /// <summary>
        /// False once it has completed or was dropped.
        /// </summary>
        internal bool isActive = true;

        /// <summary>
        /// Set once a Sequence runs it, so DOTween.Tick no longer does.
        /// </summary>
        internal bool isSequenced;

        /// <summary>
        /// Length without the delay.
        /// </summary>
        internal abstract float Duration { get; }

        /// <summary>
        /// Moves the tween to time (delay included). Returns false once it has ended: completed,
        /// or dropped because the object it changes was destroyed.
        /// </summary>
        internal bool Goto(float time)
        {
            if (!isActive)
            {
                return false;
            }
            if (IsTargetDestroyed())
            {
                isActive = false;
                return false;
            }
            position = time;
            if (position < delay)
            {
                return true;
            }
            float elapsed = position - delay;
            if (elapsed < Duration)
            {
                Apply(elapsed);
                return true;
            }
            ApplyEnd();
            isActive = false;
            if (onComplete != null)
            {
                onComplete();
            }
            return false;
        }

        /// <summary>
        /// The eased fraction of the way at elapsed seconds. Without SetEase a tween takes DOTween's
        /// default curve, OutQuad.
        /// </summary>
        internal float EasedFraction(float elapsed)
        {
            float t = Duration > 0f ? elapsed / Duration : 1f;
            if (!hasEase)
            {
                return -t * (t - 2f);
            }
            return EaseCurves.Evaluate(ease, t);
        }

        internal virtual bool IsTargetDestroyed()
        {
            return false;
        }

        internal abstract void Apply(float elapsed);

        internal abstract void ApplyEnd();
    }

    /// <summary>
    /// A tween of one value, from where it stands when the delay ends (or from a given start) to
    /// an end value.
    /// </summary>
    public abstract class Tweener : Tween
    {
    }

    internal sealed class Tweener<T> : Tweener
    {
        private readonly object target;
        private readonly Func<T> getter;
        private readonly Action<T> setter;
        private readonly Func<T, T, float, T> lerp;
        private readonly T endValue;
        private readonly float duration;
        private T startValue;
        private bool hasStarted;

        /// <summary>
        /// With a getter the start value is read when the tween starts; without one startValue is
        /// used. A target that is a UnityEngine.Object stops the tween once destroyed.
        /// </summary>
        internal Tweener(object target, Func<T> getter, Action<T> setter, T startValue, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.startValue = startValue;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
        }

        internal override float Duration
        {
            get { return duration; }
        }

        internal override bool IsTargetDestroyed()
        {
            UnityEngine.Object unityObject = target as UnityEngine.Object;
            return !ReferenceEquals(unityObject, null) && !unityObject;
        }

        internal override void Apply(float elapsed)
        {
            Start();
            setter(lerp(startValue, endValue, EasedFraction(elapsed)));
        }

        internal override void ApplyEnd()
        {
            Start();
            setter(endValue);
        }

        private void Start()
        {
            if (!hasStarted)
            {
                hasStarted = true;
                if (getter != null)
                {
                    startValue = getter();
                }
            }
        }
    }

    /// <summary>
    /// Tweens played one after another, each in its own place on the sequence's time line.
    /// </summary>
    public sealed class Sequence : Tween
    {
        private readonly List<Tween> tweens = new List<Tween>();
        private readonly List<float> startTimes = new List<float>();
        private float duration;

        internal Sequence()
        {
        }

        /// <summary>
        /// Adds tween at the end of the sequence; from now on the sequence runs it.
        /// </summary>
        public Sequence Append(Tween tween)
        {
            tween.isSequenced = true;
            tweens.Add(tween);
            startTimes.Add(duration);
            duration += tween.delay + tween.Duration;
            return this;
        }

        internal override float Duration
        {
            get { return duration; }
        }

        internal override void Apply(float elapsed)
        {
            for (int i = 0; i < tweens.Count; i++)
            {
                if (elapsed >= startTimes[i])
                {
                    tweens[i].Goto(elapsed - startTimes[i]);
                }
            }
        }

        internal override void ApplyEnd()
        {
            for (int i = 0; i < tweens.Count; i++)
            {
                tweens[i].Goto(tweens[i].delay + tweens[i].Duration);
            }
        }
    }
}
