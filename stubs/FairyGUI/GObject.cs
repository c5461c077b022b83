// Stand-in for FairyGUI's GObject (no Unity here): a node of the UI object tree with FairyGUI's
// coordinates (origin top-left, y down, in the parent's units); nothing is drawn.
using UnityEngine;

namespace FairyGUI
{
    public class GObject
    {
        public string name = string.Empty;

        private EventListener _onClick;
        internal GearDisplay gearDisplay;

        public GObject()
        {
            visible = true;
            touchable = true;
            scaleX = 1;
            scaleY = 1;
            CreateDisplayObject();
        }

        protected virtual void CreateDisplayObject()
        {
            displayObject = new DisplayObject();
        }

        public float x { get; set; }

        public float y { get; set; }

        /// <summary>
        /// In this stub width and height are plain stored values, so setting one moves no related
        /// objects and runs no size-change handling, unlike FairyGUI, whose setters go through
        /// SetSize.
        /// </summary>
        public float width { get; set; }

        public float height { get; set; }

        public float scaleX { get; set; }

        public float scaleY { get; set; }

        public float rotation { get; set; }

        public float rotationY { get; set; }

        public bool visible { get; set; }

        public bool touchable { get; set; }

        public GComponent parent { get; internal set; }

        public DisplayObject displayObject { get; protected set; }

        public bool isDisposed { get; private set; }

        /// <summary>Nothing here; a text field, input or component gives its text.</summary>
        public virtual string text
        {
            get { return null; }
            set { }
        }

        public EventListener onClick
        {
            get
            {
                if (_onClick == null)
                {
                    _onClick = new EventListener(this, "onClick");
                }
                return _onClick;
            }
        }

        public void SetXY(float xv, float yv)
        {
            x = xv;
            y = yv;
        }

        public void SetScale(float wv, float hv)
        {
            scaleX = wv;
            scaleY = hv;
        }

        /// <summary>A point of this object to GRoot's parent space (the screen), through the parents' x, y and scale.</summary>
        public Vector2 LocalToGlobal(Vector2 pt)
        {
            // Only x, y and scale are applied here; rotation, rotationY and any pivot are ignored,
            // unlike FairyGUI, which maps points through the display object's full transform.
            Vector2 p = new Vector2(x + pt.x * scaleX, y + pt.y * scaleY);
            return parent != null ? parent.LocalToGlobal(p) : p;
        }

        public Vector2 GlobalToLocal(Vector2 pt)
        {
            Vector2 p = parent != null ? parent.GlobalToLocal(pt) : pt;
            return new Vector2((p.x - x) / scaleX, (p.y - y) / scaleY);
        }

        public GTweener TweenMove(Vector2 endValue, float duration)
        {
            return GTween.To(new Vector2(x, y), endValue, duration).SetTarget(this, TweenPropType.XY);
        }

        public void RemoveFromParent()
        {
            if (parent != null)
            {
                parent.RemoveChild(this);
            }
        }

        public virtual void Dispose()
        {
            if (isDisposed)
            {
                return;
            }
            isDisposed = true;
            RemoveFromParent();
            if (displayObject != null)
            {
                displayObject.Dispose();
            }
        }

        public GComponent asCom
        {
            get { return this as GComponent; }
        }

        public GButton asButton
        {
            get { return this as GButton; }
        }

        public GTextField asTextField
        {
            get { return this as GTextField; }
        }

        public GTextInput asTextInput
        {
            get { return this as GTextInput; }
        }

        public GGraph asGraph
        {
            get { return this as GGraph; }
        }

        public GList asList
        {
            get { return this as GList; }
        }

        public GProgressBar asProgress
        {
            get { return this as GProgressBar; }
        }
    }
}
