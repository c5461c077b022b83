// Stand-in for FairyGUI's widgets (no Unity here): buttons, text fields, inputs, graphs and
// progress bars as state on the UI object tree; nothing is drawn.
using UnityEngine;

namespace FairyGUI
{
    /// <summary>
    /// A check-mode button (mode="check" in the package) toggles selected on a tap through its own
    /// first onClick listener, so before the scripts' listeners run, as in FairyGUI.
    /// </summary>
    public class GButton : GComponent
    {
        internal bool checkMode;
        private bool _selected;

        public GButton()
        {
            onClick.Add(__click);
        }

        /// <summary>Only a check-mode button keeps a selected state; on others setting it does nothing.</summary>
        public bool selected
        {
            get { return _selected; }
            set
            {
                if (checkMode)
                {
                    _selected = value;
                }
            }
        }

        /// <summary>With clickCall, a tap: onClick is called (a check button toggles first).</summary>
        public void FireClick(bool downEffect, bool clickCall = false)
        {
            if (clickCall)
            {
                onClick.Call();
            }
        }

        private void __click(EventContext context)
        {
            if (checkMode)
            {
                selected = !_selected;
            }
        }
    }

    public class TextFormat
    {
        public int size = 12;
        public Color color = Color.black;
    }

    public class GTextField : GObject
    {
        private string _text = string.Empty;

        public GTextField()
        {
            textFormat = new TextFormat();
        }

        public override string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        public TextFormat textFormat { get; set; }

        public Color color
        {
            get { return textFormat.color; }
            set { textFormat.color = value; }
        }
    }

    /// <summary>Setting text does not fire onChanged; the host types by setting text, then calling onChanged and onFocusOut.</summary>
    public class GTextInput : GTextField
    {
        public EventListener onChanged { get; private set; }

        public EventListener onFocusOut { get; private set; }

        public GTextInput()
        {
            onChanged = new EventListener(this, "onChanged");
            onFocusOut = new EventListener(this, "onFocusOut");
        }
    }

    public class GGraph : GObject
    {
        protected override void CreateDisplayObject()
        {
            displayObject = new Shape();
        }

        /// <summary>Puts obj (a GoWrapper, or null for nothing) in place of the current native object, which is disposed.</summary>
        public void SetNativeObject(DisplayObject obj)
        {
            if (displayObject == obj)
            {
                return;
            }
            if (displayObject != null)
            {
                displayObject.Dispose();
            }
            displayObject = obj;
        }
    }

    public class GProgressBar : GComponent
    {
        private double _value;

        public double max { get; set; } = 100;

        /// <summary>Setting the value stops a TweenValue in progress.</summary>
        public double value
        {
            get { return _value; }
            set
            {
                GTween.Kill(this);
                _value = value;
            }
        }

        /// <summary>As in FairyGUI, value holds the end value at once; the tween only animates the bar.</summary>
        public GTweener TweenValue(double value, float duration)
        {
            GTween.Kill(this);
            double oldValue = _value;
            _value = value;
            return GTween.To((float)oldValue, (float)value, duration).SetEase(EaseType.Linear).SetTarget(this);
        }
    }
}
