using System.Collections.Generic;
using FairyGUI;

namespace Game.CrazyBus.Scripts
{
    /// <summary>
    /// Base of every screen: loads its FairyGUI view, runs its timers and frees both in dispose.
    /// </summary>
    public class BaseSprite
    {
        public delegate void CallBack(object data);

        public GComponent mainView;

        protected bool hasDispose;

        /// <summary>
        /// Timers added through doFrame, doOnce and doLoop, removed in dispose.
        /// </summary>
        private List<TimerCallback> timers = new List<TimerCallback>();

        /// <summary>
        /// Creates the view res of package pkg on the "UI" layer and calls cb at once, so mainView
        /// is ready when the constructor returns. The two flags are accepted for the callers and
        /// change nothing here.
        /// </summary>
        protected void createUIAsync(string pkg, string res, CallBack cb, bool isPopup = false, bool isFullScreen = false)
        {
            // FairyGUI keeps a package it has added, so adding it again costs nothing.
            UIPackage.AddPackage("UI/" + pkg);
            mainView = UIPackage.CreateObject(pkg, res).asCom;
            LayerManager.getInst().getLayer("UI").AddChild(mainView);
            if (cb != null)
            {
                cb(null);
            }
        }

        /// <summary>
        /// Calls cb every frame until dispose.
        /// </summary>
        protected void doFrame(TimerCallback cb, object param)
        {
            remember(cb);
            Timers.inst.AddUpdate(cb, param);
        }

        /// <summary>
        /// Calls cb once after delay seconds, unless dispose comes first.
        /// </summary>
        protected void doOnce(float delay, TimerCallback cb, object param = null)
        {
            remember(cb);
            Timers.inst.Add(delay, 1, cb, param);
        }

        /// <summary>
        /// Calls cb every interval seconds until dispose.
        /// </summary>
        protected void doLoop(float interval, TimerCallback cb, object param)
        {
            remember(cb);
            Timers.inst.Add(interval, 0, cb, param);
        }

        /// <summary>
        /// Safe to call more than once: only the first call does anything. Stops the timers and
        /// removes and disposes the view where there is one.
        /// </summary>
        public virtual void dispose()
        {
            if (hasDispose)
            {
                return;
            }
            hasDispose = true;
            for (int i = 0; i < timers.Count; i++)
            {
                Timers.inst.Remove(timers[i]);
            }
            timers.Clear();
            if (mainView != null)
            {
                mainView.RemoveFromParent();
                mainView.Dispose();
            }
        }

        private void remember(TimerCallback cb)
        {
            if (!timers.Contains(cb))
            {
                timers.Add(cb);
            }
        }
    }
}
