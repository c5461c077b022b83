using System.Collections.Generic;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// A listener of EventManager; data is whatever the dispatcher passes, often null.
    /// </summary>
    public delegate void Event_CallBack(object data);

    /// <summary>
    /// Game-wide events by name: screens, cars and the ad stand-in talk through it.
    /// </summary>
    public class EventManager
    {
        private static EventManager _instance;

        private Dictionary<string, List<Event_CallBack>> listeners = new Dictionary<string, List<Event_CallBack>>();

        public static EventManager GetInstance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EventManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// A listener already added for this type is kept once. Delegates made from the same
        /// method of the same object count as the same listener.
        /// </summary>
        public void AddEventListener(string type, Event_CallBack cb)
        {
            List<Event_CallBack> list;
            if (!listeners.TryGetValue(type, out list))
            {
                list = new List<Event_CallBack>();
                listeners.Add(type, list);
            }
            if (!list.Contains(cb))
            {
                list.Add(cb);
            }
        }

        public void RemoveEventListener(string type, Event_CallBack cb)
        {
            List<Event_CallBack> list;
            if (listeners.TryGetValue(type, out list))
            {
                list.Remove(cb);
            }
        }

        /// <summary>
        /// Calls the type's listeners in the order they were added. It walks a copy, because
        /// listeners add and remove listeners while they are called.
        /// </summary>
        public void DispatchEvent(string type, object data = null)
        {
            List<Event_CallBack> list;
            if (!listeners.TryGetValue(type, out list) || list.Count == 0)
            {
                return;
            }
            List<Event_CallBack> copy = new List<Event_CallBack>(list);
            for (int i = 0; i < copy.Count; i++)
            {
                copy[i](data);
            }
        }
    }
}
