// Stand-in for FairyGUI's Timers (no Unity here): timers advanced by the engine stand-in's frame
// loop through Tick(), on unscaled time.
using System.Collections.Generic;

namespace FairyGUI
{
    public delegate void TimerCallback(object param);

    /// <summary>
    /// As in FairyGUI: a callback is its own key, so adding one that is there already updates it;
    /// a timer fires at most once a tick; repeat 0 or less runs for ever; callbacks may add and
    /// remove timers (one added during a tick starts counting at the next tick).
    /// </summary>
    public class Timers
    {
        private class Anymous_T
        {
            public float interval;
            public int repeat;
            public TimerCallback callback;
            public object param;
            public float elapsed;
            public bool deleted;
        }

        private static Timers _inst;

        private readonly Dictionary<TimerCallback, Anymous_T> _items = new Dictionary<TimerCallback, Anymous_T>();
        private readonly List<Anymous_T> _order = new List<Anymous_T>();

        public static Timers inst
        {
            get
            {
                if (_inst == null)
                {
                    _inst = new Timers();
                }
                return _inst;
            }
        }

        internal static void Reset()
        {
            _inst = null;
        }

        public void Add(float interval, int repeat, TimerCallback callback, object callbackParam = null)
        {
            if (callback == null)
            {
                return;
            }
            Anymous_T t;
            if (!_items.TryGetValue(callback, out t))
            {
                t = new Anymous_T();
                t.callback = callback;
                _items.Add(callback, t);
                _order.Add(t);
            }
            t.interval = interval;
            t.repeat = repeat;
            t.param = callbackParam;
            t.elapsed = 0;
            t.deleted = false;
        }

        public void AddUpdate(TimerCallback callback, object callbackParam = null)
        {
            Add(0, 0, callback, callbackParam);
        }

        public void Remove(TimerCallback callback)
        {
            Anymous_T t;
            if (callback != null && _items.TryGetValue(callback, out t))
            {
                t.deleted = true;
                _items.Remove(callback);
                _order.Remove(t);
            }
        }

        /// <summary>
        /// Advances every timer by Time.unscaledDeltaTime and calls those that are due. The engine
        /// stand-in calls it once a frame, after the MonoBehaviours' Update.
        /// </summary>
        public void Tick()
        {
            float dt = UnityEngine.Time.unscaledDeltaTime;
            Anymous_T[] running = _order.ToArray();
            try
            {
                foreach (Anymous_T t in running)
                {
                    if (t.deleted)
                    {
                        continue;
                    }
                    t.elapsed += dt;
                    if (t.elapsed < t.interval)
                    {
                        continue;
                    }
                    t.elapsed -= t.interval;
                    if (t.elapsed < 0 || t.elapsed > 0.03f)
                    {
                        t.elapsed = 0;
                    }
                    if (t.repeat > 0)
                    {
                        t.repeat--;
                        if (t.repeat == 0)
                        {
                            t.deleted = true;
                        }
                    }
                    t.callback(t.param);
                }
            }
            finally
            {
                for (int i = _order.Count - 1; i >= 0; i--)
                {
                    Anymous_T t = _order[i];
                    if (t.deleted)
                    {
                        _order.RemoveAt(i);
                        _items.Remove(t.callback);
                    }
                }
            }
        }
    }
}
