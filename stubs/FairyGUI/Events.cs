// Stand-in for FairyGUI's events (no Unity here): listeners called by the scripts or the host;
// no input system behind them.
namespace FairyGUI
{
    public delegate void EventCallback0();

    public delegate void EventCallback1(EventContext context);

    public class EventContext
    {
        public object sender { get; internal set; }

        public string type { get; internal set; }

        public object data;
    }

    /// <summary>
    /// As in FairyGUI: a callback added twice is kept once; Call runs the EventCallback1 listeners,
    /// then the EventCallback0 listeners, each in the order added. A listener added or removed while
    /// the event is being called takes effect from the next call.
    /// </summary>
    public class EventListener
    {
        private readonly object _owner;
        private readonly string _type;
        private EventCallback0 _callback0;
        private EventCallback1 _callback1;

        public EventListener(object owner, string type)
        {
            _owner = owner;
            _type = type;
        }

        public string type
        {
            get { return _type; }
        }

        public void Add(EventCallback0 callback)
        {
            _callback0 -= callback;
            _callback0 += callback;
        }

        public void Add(EventCallback1 callback)
        {
            _callback1 -= callback;
            _callback1 += callback;
        }

        public void Remove(EventCallback0 callback)
        {
            _callback0 -= callback;
        }

        public void Remove(EventCallback1 callback)
        {
            _callback1 -= callback;
        }

        public void Call()
        {
            Call(null);
        }

        public void Call(object data)
        {
            EventCallback1 callback1 = _callback1;
            EventCallback0 callback0 = _callback0;
            if (callback1 != null)
            {
                EventContext context = new EventContext();
                context.sender = _owner;
                context.type = _type;
                context.data = data;
                callback1(context);
            }
            if (callback0 != null)
            {
                callback0();
            }
        }
    }
}
