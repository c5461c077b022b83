/*
 * A singleton that lays out off-screen markers in the four screen corners. ObjArrow.update passes
 * each marker's clamped position to ResetPoint. If the position lies within 100 units of a corner,
 * the component joins that corner's list, and its list index modulo 3 picks one of three slot
 * points. The component tweens there over 0.3 seconds with a 50-unit offset. Anywhere else, the
 * component leaves every corner list and tweens straight to the given point. RemoveItem drops a
 * component from all lists, and RemoveAll empties the lists without touching the components.
 */
using Boo.Lang;
using DG.Tweening;
using FairyGUI;
using UnityEngine;
namespace Game.CrazyBus.Scripts.UI
{
    public class ObjArrowManager
    {
        private static ObjArrowManager _instance;

        private float width;
        private float height;
        /// <summary>
        /// Each corner has three slot positions. Markers beyond the third reuse them, because the
        /// slot is the list index modulo 3.
        /// </summary>
        public List<Vector2> topLeftPoint;
        public List<Vector2> topRightPoint;
        public List<Vector2> bottomLeftPoint;
        public List<Vector2> bottomRightPoint;
        /// <summary>
        /// These hold the markers currently stacked in each corner. Order of entry decides the
        /// slot.
        /// </summary>
        public List<GComponent> topLeftArr;
        public List<GComponent> topRightArr;
        public List<GComponent> bottomLeftArr;
        public List<GComponent> bottomRightArr;

        /// <summary>
        /// This vector is reused for every tween target. Vector2 is a struct, so each TweenMove
        /// receives its own copy.
        /// </summary>
        private Vector2 pos;

        public ObjArrowManager() {
            topLeftPoint = new List<Vector2>();
            topLeftPoint.Add(new Vector2(-7, 0-1));
            topLeftPoint.Add(new Vector2(-7, 0 + 99));
            topLeftPoint.Add(new Vector2(0 + 93, 0 + 36));

            topRightPoint = new List<Vector2>();
            topRightPoint.Add(new Vector2(0 + 657, 0 + 1));
            topRightPoint.Add(new Vector2(0 + 657, 0 + 100));
            topRightPoint.Add(new Vector2(0 + 557, 0 + 38));

            bottomLeftPoint = new List<Vector2>();
            bottomLeftPoint.Add(new Vector2(-8, 0 + 1235));
            bottomLeftPoint.Add(new Vector2(-9, 0 + 1136));
            bottomLeftPoint.Add(new Vector2(0 + 90, 0 + 1203));

            bottomRightPoint = new List<Vector2>();
            bottomRightPoint.Add(new Vector2(0 + 655, 0 + 1237));
            bottomRightPoint.Add(new Vector2(0 + 654, 0 + 1138));
            bottomRightPoint.Add(new Vector2(0 + 554, 0 + 1205));

            topLeftArr = new List<GComponent>();
            topRightArr = new List<GComponent>();
            bottomLeftArr = new List<GComponent>();
            bottomRightArr = new List<GComponent>();

            pos = new Vector2(0f, 0f);
        }

        /// <summary>
        /// The first call builds the instance and reads GRoot's size, so GRoot must already exist.
        /// The bottom slot lists from the constructor are replaced with positions measured from the
        /// real height. For example, a height of 1334 gives slot y values of 1234, 1134 and 1204.
        /// The top slots and all x values stay fixed.
        /// </summary>
        public static ObjArrowManager GetInstance() {
            if (_instance == null) {
                _instance = new ObjArrowManager();
                _instance.width = GRoot.inst.width;
                _instance.height = GRoot.inst.height;

                    _instance.bottomLeftPoint = new List<Vector2>();
                    _instance.bottomLeftPoint.Add(new Vector2(-8, _instance.height - 100f));
                    _instance.bottomLeftPoint.Add(new Vector2(-9, _instance.height - 200f));
                    _instance.bottomLeftPoint.Add(new Vector2(0 + 90, _instance.height - 130f));

                    _instance.bottomRightPoint = new List<Vector2>();
                    _instance.bottomRightPoint.Add(new Vector2(0 + 655, _instance.height - 100f));
                    _instance.bottomRightPoint.Add(new Vector2(0 + 654, _instance.height - 200f));
                    _instance.bottomRightPoint.Add(new Vector2(0 + 554, _instance.height - 130f));

            }
            return _instance;
        }

        public void ResetPoint(GComponent com, float x ,float y) {
            // A component still at (0,0) has not been placed yet, so it jumps straight to the
            // point with no tween and no corner handling.
            if (com.x == 0f && com.y == 0f) {
                com.SetXY(x, y);
                return;
            }
            // Corners are tested in order: top-left, top-right, bottom-left, then bottom-right,
            // each with a 100-unit zone. For example, a clamped point (50, 50) falls in top-left,
            // and index 0 targets (-7 + 50, -1 + 50) = (43, 49).
            if (x < 100 && y < 100)
            {
                if (!topLeftArr.Contains(com))
                {
                    // Removing the component from the other lists first keeps a marker that moves
                    // between corners from sitting in two lists at once.
                    RemoveItem(com);
                    topLeftArr.Add(com);
                }
                // For example, the fifth marker in this corner (index 4) shares slot 1 with the
                // second.
                int index = topLeftArr.IndexOf(com) %3;

                pos.x = topLeftPoint[index].x + 50;
                pos.y = topLeftPoint[index].y + 50;

                com.TweenMove(pos, 0.3f);
            }
            else
            {
                if (topLeftArr.Contains(com))
                {                  
                        topLeftArr.Remove(com);              
                }
                // Each non-matching level starts a tween to the raw point. A later corner match
                // replaces it with a tween to that corner's slot.
                pos.x = x;
                pos.y = y;
                com.TweenMove(pos, 0.3f);
                if (x > width -100 && y< 100)
                {
                    if (!topRightArr.Contains(com))
                    {
                        RemoveItem(com);
                        topRightArr.Add(com);
                    }
                    int index = topRightArr.IndexOf(com) % 3;
                    pos.x = topRightPoint[index].x + 50;
                    pos.y = topRightPoint[index].y + 50;
                    com.TweenMove(pos, 0.3f);
                }
                else
                {                   
                    if (topRightArr.Contains(com))
                    {                      
                            topRightArr.Remove(com);
                        
                    }
                    pos.x = x;
                    pos.y = y;
                    com.TweenMove(pos, 0.3f);
                    if (x < 100 && y > height-100)
                    {
                        if (!bottomLeftArr.Contains(com))
                        {
                            RemoveItem(com);
                            bottomLeftArr.Add(com);
                        }
                        int index = bottomLeftArr.IndexOf(com) % 3;
                        pos.x = bottomLeftPoint[index].x + 50;
                        pos.y = bottomLeftPoint[index].y + 50;
                        com.TweenMove(pos, 0.3f);
                    }
                    else
                    {                       
                        if (bottomLeftArr.Contains(com))
                        {                         
                                bottomLeftArr.Remove(com);
                            
                        }
                        pos.x = x;
                        pos.y = y;
                        com.TweenMove(pos, 0.3f);
                        if (x > width - 100 && y > height - 100)
                        {
                            if (!bottomRightArr.Contains(com))
                            {
                                bottomRightArr.Add(com);
                            }
                            int index = bottomRightArr.IndexOf(com) % 3;
                            pos.x = bottomRightPoint[index].x + 50;
                            pos.y = bottomRightPoint[index].y + 50;
                            com.TweenMove(pos, 0.3f);
                        }
                        else
                        {                 
                            if (bottomRightArr.Contains(com))
                            {                           
                                    bottomRightArr.Remove(com);                               
                            }
                            pos.x = x;
                            pos.y = y;
                            com.TweenMove(pos, 0.3f);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Contains is checked before each Remove, so a component that is in no list passes through
        /// with no effect.
        /// </summary>
        public void RemoveItem(GComponent com) {
            if (topLeftArr.Contains(com))
            {
                topLeftArr.Remove(com);
            }
            if (topRightArr.Contains(com))
            {               
                    topRightArr.Remove(com);
            }
            if (bottomLeftArr.Contains(com))
            {                
                    bottomLeftArr.Remove(com);
            }
            if (bottomRightArr.Contains(com))
            {
            
                bottomRightArr.Remove(com);
            }
        }

        /// <summary>
        /// Only the bookkeeping is cleared. Markers keep their current positions until their next
        /// ResetPoint call.
        /// </summary>
        public void RemoveAll() {
            topLeftArr.Clear();
            topRightArr.Clear();
            bottomLeftArr.Clear();
            bottomRightArr.Clear();
        }
    }
}
