// Stand-in for FairyGUI's GList and ScrollPane (no Unity here): items made from the list's item
// component and laid out in a row or a column; a virtual looping list keeps only the items in
// view as children, as FairyGUI does. Nothing is drawn or dragged.
using System;
using System.Collections.Generic;

namespace FairyGUI
{
    public delegate void ListItemRenderer(int index, GObject item);

    public class ScrollPane
    {
        public ScrollPane()
        {
            onScroll = new EventListener(this, "onScroll");
            onScrollEnd = new EventListener(this, "onScrollEnd");
        }

        public float posX { get; internal set; }

        public float posY { get; internal set; }

        public EventListener onScroll { get; private set; }

        public EventListener onScrollEnd { get; private set; }
    }

    /// <summary>
    /// Item i sits at x = i * item width (row) or y = i * item height (column). A virtual looping
    /// list has as children only the items that fill its view (viewWidth / item width of them),
    /// child 0 being the first in view; past the last item it shows item 0, 1, ... again. As in
    /// FairyGUI, GetFirstChildInView gives the item index of that first child.
    /// </summary>
    public class GList : GComponent
    {
        public ListItemRenderer itemRenderer;

        internal UIPackage package;
        internal string defaultItem;
        internal bool horizontal;
        internal float itemWidth;
        internal float itemHeight;
        private bool _virtual;
        private int _numItems;
        private int _firstIndex;
        private readonly Dictionary<GObject, int> _itemIndex = new Dictionary<GObject, int>();

        public GList()
        {
            scrollPane = new ScrollPane();
        }

        public ScrollPane scrollPane { get; private set; }

        public void SetVirtualAndLoop()
        {
            _virtual = true;
        }

        /// <summary>Makes the items and calls itemRenderer for each (for a virtual list, each in view).</summary>
        public int numItems
        {
            get { return _numItems; }
            set
            {
                _numItems = Math.Max(0, value);
                if (_virtual)
                {
                    _firstIndex = _numItems > 0 ? _firstIndex % _numItems : 0;
                    Refresh(true);
                    return;
                }
                while (_children.Count > _numItems)
                {
                    GetChildAt(_children.Count - 1).Dispose();
                }
                while (_children.Count < _numItems)
                {
                    AddChild(NewItem());
                }
                for (int i = 0; i < _numItems; i++)
                {
                    Place(_children[i], i);
                    if (itemRenderer != null)
                    {
                        itemRenderer(i, _children[i]);
                    }
                }
            }
        }

        /// <summary>Makes item index the first in view (a looping list takes any index, modulo numItems), then fires onScroll and onScrollEnd.</summary>
        public void ScrollToView(int index)
        {
            if (_numItems == 0)
            {
                return;
            }
            if (_virtual)
            {
                _firstIndex = ((index % _numItems) + _numItems) % _numItems;
                Refresh(false);
            }
            else
            {
                index = Math.Max(0, Math.Min(index, _numItems - 1));
                float pos = Math.Max(0, Math.Min(index * ItemSize(), _numItems * ItemSize() - ViewSize()));
                SetPos(pos);
            }
            scrollPane.onScroll.Call();
            scrollPane.onScrollEnd.Call();
        }

        /// <summary>As FairyGUI's GList: the item index of the first child in view.</summary>
        public int GetFirstChildInView()
        {
            if (_numItems == 0)
            {
                return -1;
            }
            if (_virtual)
            {
                return _firstIndex;
            }
            float size = ItemSize();
            float pos = horizontal ? scrollPane.posX : scrollPane.posY;
            return size > 0 ? Math.Min((int)(pos / size), _numItems - 1) : 0;
        }

        public int ItemIndexToChildIndex(int index)
        {
            if (!_virtual || _numItems == 0)
            {
                return index;
            }
            int j = _firstIndex % _numItems;
            return index >= j ? index - j : _numItems - j + index;
        }

        public override void Dispose()
        {
            _itemIndex.Clear();
            base.Dispose();
        }

        /// <summary>Lays the virtual list out from _firstIndex: children still showing an item in view keep it (re-rendered only when forced); the others are reused for the items coming in.</summary>
        private void Refresh(bool forceRender)
        {
            int count = 0;
            if (_numItems > 0)
            {
                float size = ItemSize();
                count = size > 0 ? (int)Math.Ceiling(ViewSize() / size - 0.001f) : 1;
            }
            Dictionary<int, GObject> kept = new Dictionary<int, GObject>();
            List<GObject> free = new List<GObject>();
            foreach (GObject child in _children)
            {
                int i;
                int c = _numItems > 0 && _itemIndex.TryGetValue(child, out i) ? ((i - _firstIndex) % _numItems + _numItems) % _numItems : count;
                if (c < count && !kept.ContainsKey(c))
                {
                    kept[c] = child;
                }
                else
                {
                    free.Add(child);
                }
            }
            List<GObject> ordered = new List<GObject>();
            for (int c = 0; c < count; c++)
            {
                int v = _firstIndex + c;
                GObject item;
                bool render = forceRender;
                if (!kept.TryGetValue(c, out item))
                {
                    if (free.Count > 0)
                    {
                        item = free[0];
                        free.RemoveAt(0);
                    }
                    else
                    {
                        item = NewItem();
                        item.parent = this;
                    }
                    render = true;
                }
                _itemIndex[item] = v % _numItems;
                Place(item, v);
                ordered.Add(item);
                if (render && itemRenderer != null)
                {
                    itemRenderer(v % _numItems, item);
                }
            }
            foreach (GObject item in free)
            {
                _itemIndex.Remove(item);
                item.parent = null;
                item.Dispose();
            }
            _children.Clear();
            _children.AddRange(ordered);
            SetPos(_firstIndex * ItemSize());
        }

        private GObject NewItem()
        {
            return package.CreateItem(defaultItem);
        }

        private void Place(GObject item, int index)
        {
            if (horizontal)
            {
                item.SetXY(index * itemWidth, 0);
            }
            else
            {
                item.SetXY(0, index * itemHeight);
            }
        }

        private float ItemSize()
        {
            return horizontal ? itemWidth : itemHeight;
        }

        private float ViewSize()
        {
            return horizontal ? width : height;
        }

        private void SetPos(float pos)
        {
            if (horizontal)
            {
                scrollPane.posX = pos;
            }
            else
            {
                scrollPane.posY = pos;
            }
        }
    }
}
