// Stand-in for FairyGUI's tween engine (no Unity here): GTween/GTweener values advanced through
// Timers.inst once a frame, on the engine's scaled Time.deltaTime as FairyGUI's tweens are.
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public delegate void GTweenCallback();

    public delegate void GTweenCallback1(GTweener tweener);

    /// <summary>
    /// FairyGUI's EaseType has many more curves; only these two exist here, and Step treats any
    /// ease other than QuadOut as linear.
    /// </summary>
    public enum EaseType
    {
        Linear,
        QuadOut
    }

    internal enum TweenPropType
    {
        None,
        XY
    }

    public class TweenValue
    {
        public float x;
        public float y;
    }

    public static class GTween
    {
        public static GTweener To(float startValue, float endValue, float duration)
        {
            return TweenManager.Create().Init(new Vector2(startValue, 0), new Vector2(endValue, 0), duration);
        }

        public static GTweener To(Vector2 startValue, Vector2 endValue, float duration)
        {
            return TweenManager.Create().Init(startValue, endValue, duration);
        }

        /// <summary>Stops the tweens on that target; with complete, they jump to their end first.</summary>
        public static void Kill(object target, bool complete = false)
        {
            TweenManager.Kill(target, complete);
        }
    }

    public class GTweener
    {
        private Vector2 _start;
        private Vector2 _end;
        private float _duration;
        private float _elapsed;
        private EaseType _ease = EaseType.QuadOut;
        private GTweenCallback1 _onUpdate1;
        private GTweenCallback _onComplete;
        private GTweenCallback1 _onComplete1;
        internal TweenPropType propType;
        internal bool killed;

        public object target { get; private set; }

        public object userData { get; private set; }

        public TweenValue value { get; private set; }

        internal GTweener Init(Vector2 start, Vector2 end, float duration)
        {
            _start = start;
            _end = end;
            _duration = duration;
            value = new TweenValue();
            value.x = start.x;
            value.y = start.y;
            return this;
        }

        public GTweener SetTarget(object value)
        {
            target = value;
            return this;
        }

        internal GTweener SetTarget(object value, TweenPropType propType)
        {
            target = value;
            this.propType = propType;
            return this;
        }

        public GTweener SetEase(EaseType value)
        {
            _ease = value;
            return this;
        }

        public GTweener SetUserData(object value)
        {
            userData = value;
            return this;
        }

        public GTweener OnUpdate(GTweenCallback1 callback)
        {
            _onUpdate1 = callback;
            return this;
        }

        public GTweener OnComplete(GTweenCallback callback)
        {
            _onComplete = callback;
            return this;
        }

        public GTweener OnComplete(GTweenCallback1 callback)
        {
            _onComplete1 = callback;
            return this;
        }

        public void Kill(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            if (complete)
            {
                _elapsed = _duration;
                Step(0, true);
            }
            killed = true;
        }

        internal void Update(float dt)
        {
            if (dt == 0)
            {
                return;
            }
            Step(dt, false);
        }

        private void Step(float dt, bool toEnd)
        {
            _elapsed += dt;
            bool ended = toEnd || _elapsed >= _duration;
            if (ended)
            {
                value.x = _end.x;
                value.y = _end.y;
            }
            else
            {
                float t = _elapsed / _duration;
                if (_ease == EaseType.QuadOut)
                {
                    t = -t * (t - 2);
                }
                value.x = _start.x + (_end.x - _start.x) * t;
                value.y = _start.y + (_end.y - _start.y) * t;
            }
            if (propType == TweenPropType.XY)
            {
                ((GObject)target).SetXY(value.x, value.y);
            }
            if (_onUpdate1 != null)
            {
                _onUpdate1(this);
            }
            if (ended)
            {
                killed = true;
                if (_onComplete1 != null)
                {
                    _onComplete1(this);
                }
                if (_onComplete != null)
                {
                    _onComplete();
                }
            }
        }
    }

    /// <summary>Runs the active tweens once a tick of Timers.inst, in the order they were made.</summary>
    internal static class TweenManager
    {
        private static readonly List<GTweener> _active = new List<GTweener>();
        private static Timers _timers;

        internal static GTweener Create()
        {
            // FairyGUI runs its tweens from its own engine update. This stub hooks Update onto the
            // current Timers.inst instead. It hooks again whenever that instance has been
            // replaced, as after Stage.Reset drops it, so tweens keep running after a reset.
            if (_timers != Timers.inst)
            {
                _timers = Timers.inst;
                _timers.AddUpdate(Update);
            }
            // Every call makes a new tweener. FairyGUI reuses killed tweeners from a pool, but
            // here a kept reference never becomes another tween.
            GTweener tweener = new GTweener();
            _active.Add(tweener);
            return tweener;
        }

        internal static void Kill(object target, bool complete)
        {
            if (target == null)
            {
                return;
            }
            foreach (GTweener tweener in _active.ToArray())
            {
                if (tweener.target == target)
                {
                    tweener.Kill(complete);
                }
            }
        }

        private static void Update(object param)
        {
            float dt = Time.deltaTime;
            foreach (GTweener tweener in _active.ToArray())
            {
                if (tweener.killed)
                {
                    continue;
                }
                GObject obj = tweener.target as GObject;
                if (obj != null && obj.isDisposed)
                {
                    tweener.killed = true;
                    continue;
                }
                tweener.Update(dt);
            }
            _active.RemoveAll(IsKilled);
        }

        private static bool IsKilled(GTweener tweener)
        {
            return tweener.killed;
        }

        internal static void Reset()
        {
            _active.Clear();
            _timers = null;
        }
    }
}
