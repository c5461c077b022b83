// Stand-in for FairyGUI's Timers (no Unity here): timers advanced by the engine stand-in's frame
// loop through Tick(), on unscaled time.
using System;
using System.Collections.Generic;

namespace FairyGUI
{
    public delegate void TimerCallback(object param);

    /// <summary>
    /// A callback is its own key, so adding one that is there already updates it; a timer fires at
    /// most once a tick; repeat 0 or less runs for ever; callbacks may add and remove timers. A
    /// callback that throws is logged, as the engine logs a script's exception, and the others run.
    /// </summary>
    public class Timers
    {
        private class Entry
        {
            public float interval;
            public int repeat;
            public TimerCallback callback;
            public object param;
            public float elapsed;
        }

        private static Timers _inst;

        private readonly List<Entry> _entries = new List<Entry>();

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

        private Entry Find(TimerCallback callback)
        {
            return _entries.Find(entry => entry.callback == callback);
        }

        public void Add(float interval, int repeat, TimerCallback callback, object callbackParam = null)
        {
            Entry entry = Find(callback);
            if (entry == null)
            {
                entry = new Entry { callback = callback };
                _entries.Add(entry);
            }
            entry.interval = interval;
            entry.repeat = repeat;
            entry.param = callbackParam;
            entry.elapsed = 0;
        }

        public void AddUpdate(TimerCallback callback, object callbackParam = null)
        {
            Add(0, 0, callback, callbackParam);
        }

        public void Remove(TimerCallback callback)
        {
            _entries.Remove(Find(callback));
        }

        /// <summary>
        /// Advances every timer by Time.unscaledDeltaTime and calls those that are due. The engine
        /// stand-in calls it once a frame, after the MonoBehaviours' Update.
        /// </summary>
        public void Tick()
        {
            foreach (Entry entry in _entries.ToArray())
            {
                if (!_entries.Contains(entry))
                {
                    continue;
                }
                entry.elapsed += UnityEngine.Time.unscaledDeltaTime;
                if (entry.elapsed < entry.interval)
                {
                    continue;
                }
                entry.elapsed = entry.elapsed - entry.interval < entry.interval ? entry.elapsed - entry.interval : 0;
                if (entry.repeat > 0 && --entry.repeat == 0)
                {
                    _entries.Remove(entry);
                }
                try
                {
                    entry.callback(entry.param);
                }
                catch (Exception e)
                {
                    UnityEngine.EngineLoop.LogException(e);
                }
            }
        }
    }
}
