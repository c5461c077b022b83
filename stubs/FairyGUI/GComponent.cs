// Stand-in for FairyGUI's GComponent, GRoot, Controller and Transition (no Unity here): the
// containers of the UI object tree, their page states and timed animations; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public delegate void PlayCompleteCallback();

    public class GComponent : GObject
    {
        internal readonly List<GObject> _children = new List<GObject>();
        private readonly List<Controller> _controllers = new List<Controller>();
        internal readonly List<Transition> _transitions = new List<Transition>();

        public int numChildren
        {
            get { return _children.Count; }
        }

        public List<Controller> Controllers
        {
            get { return _controllers; }
        }

        public bool fairyBatching { get; set; }

        public float viewWidth
        {
            get { return width; }
        }

        /// <summary>The text of its "title" child, where it has one.</summary>
        public override string text
        {
            get
            {
                GObject title = GetChild("title");
                return title != null ? title.text : null;
            }
            set
            {
                GObject title = GetChild("title");
                if (title != null)
                {
                    title.text = value;
                }
            }
        }

        /// <summary>Adds on top; a child of another parent leaves it, a child of this one moves on top.</summary>
        public GObject AddChild(GObject child)
        {
            if (child.parent == this)
            {
                _children.Remove(child);
            }
            else
            {
                child.RemoveFromParent();
                child.parent = this;
            }
            _children.Add(child);
            return child;
        }

        internal void RemoveChild(GObject child)
        {
            if (_children.Remove(child))
            {
                child.parent = null;
            }
        }

        /// <summary>The first child of that name, or null.</summary>
        public GObject GetChild(string name)
        {
            foreach (GObject child in _children)
            {
                if (child.name == name)
                {
                    return child;
                }
            }
            return null;
        }

        public GObject GetChildAt(int index)
        {
            if (index < 0 || index >= _children.Count)
            {
                throw new ArgumentOutOfRangeException("index", "Invalid child index: " + index + ">" + _children.Count);
            }
            return _children[index];
        }

        public Controller GetController(string name)
        {
            return _controllers.Find(c => c.name == name);
        }

        public Transition GetTransition(string name)
        {
            return _transitions.Find(t => t.name == name);
        }

        internal void AddController(Controller controller)
        {
            controller.parent = this;
            _controllers.Add(controller);
        }

        /// <summary>Also stops its transitions without their callbacks and disposes its children.</summary>
        public override void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            foreach (Transition transition in _transitions)
            {
                transition.Dispose();
            }
            base.Dispose();
            for (int i = _children.Count - 1; i >= 0; i--)
            {
                GObject child = _children[i];
                child.parent = null;
                child.Dispose();
            }
            _children.Clear();
        }
    }

    /// <summary>The root of the UI tree, in design units once SetContentScaleFactor is called.</summary>
    public class GRoot : GComponent
    {
        private static GRoot _inst;

        public static GRoot inst
        {
            get
            {
                if (_inst == null)
                {
                    _inst = new GRoot();
                }
                return _inst;
            }
        }

        internal static void Reset()
        {
            _inst = null;
        }

        public GRoot()
        {
            name = "GRoot";
            width = Screen.width;
            height = Screen.height;
        }

        public float soundVolume { get; set; } = 1;

        /// <summary>FairyGUI's default match: one design unit is min(screen / design) pixels.</summary>
        public void SetContentScaleFactor(int designResolutionX, int designResolutionY)
        {
            float scale = Math.Min((float)Screen.width / designResolutionX, (float)Screen.height / designResolutionY);
            SetScale(scale, scale);
            width = Screen.width / scale;
            height = Screen.height / scale;
        }
    }

    /// <summary>
    /// A component's page state. A page change sets the visible of the children whose gearDisplay
    /// names this controller and, where the package gives it, the owning component's touchable.
    /// </summary>
    public class Controller
    {
        private readonly List<string> _pageNames;
        private readonly bool[] _touchable;
        private int _selectedIndex;

        internal Controller(string name, List<string> pageNames, bool[] touchable)
        {
            this.name = name;
            _pageNames = pageNames;
            _touchable = touchable;
            _selectedIndex = pageNames.Count > 0 ? 0 : -1;
        }

        public string name;

        public GComponent parent { get; internal set; }

        public int selectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (value < -1 || value >= _pageNames.Count)
                {
                    throw new IndexOutOfRangeException("" + value);
                }
                if (_selectedIndex != value)
                {
                    _selectedIndex = value;
                    Apply();
                }
            }
        }

        internal void Apply()
        {
            if (_touchable != null && _selectedIndex >= 0)
            {
                parent.touchable = _touchable[_selectedIndex];
            }
            foreach (GObject child in parent._children)
            {
                if (child.gearDisplay != null && child.gearDisplay.controller == this)
                {
                    child.visible = Array.IndexOf(child.gearDisplay.pages, _selectedIndex) >= 0;
                }
            }
        }
    }

    /// <summary>A child shown only on some pages of a controller of its parent.</summary>
    internal class GearDisplay
    {
        public Controller controller;
        public int[] pages;
    }

    /// <summary>
    /// A timed animation: nothing moves, but Play's callback comes after the transition's time, on
    /// unscaled time through Timers. Playing it again while it plays ends the first play with its
    /// callback, as FairyGUI does; disposing the owner drops it without the callback.
    /// </summary>
    public class Transition
    {
        private readonly float _time;
        private bool _playing;
        private PlayCompleteCallback _onComplete;

        internal Transition(string name, float time)
        {
            this.name = name;
            _time = time;
        }

        public string name;

        public void Play()
        {
            Play(null);
        }

        public void Play(PlayCompleteCallback onComplete)
        {
            if (_playing)
            {
                End(true);
            }
            _playing = true;
            _onComplete = onComplete;
            Timers.inst.Add(_time, 1, OnTimer);
        }

        private void OnTimer(object param)
        {
            End(true);
        }

        private void End(bool callback)
        {
            Timers.inst.Remove(OnTimer);
            _playing = false;
            PlayCompleteCallback onComplete = _onComplete;
            _onComplete = null;
            if (callback && onComplete != null)
            {
                onComplete();
            }
        }

        internal void Dispose()
        {
            if (_playing)
            {
                End(false);
            }
        }
    }
}
