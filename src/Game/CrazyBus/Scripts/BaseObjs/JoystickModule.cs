using FairyGUI;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;

namespace Game.CrazyBus.Scripts.BaseObjs
{
    /// <summary>
    /// The fight screen's on-screen stick. It only shows the touch: CarController reads the same
    /// touch as the mouse to steer. Each touch dispatches "JoystickBegin" on its first frame (the
    /// tutorial waits for it) and puts the view's "joystick" under the finger; while held, the
    /// joystick's "thumb" follows the finger within half the joystick's width; on release both go
    /// back to where the view placed them.
    /// </summary>
    public class JoystickModule
    {
        private GComponent mainView;
        private GComponent joystick;
        private GObject thumb;
        private float restX;
        private float restY;
        private float thumbRestX;
        private float thumbRestY;
        private float radius;
        private bool isTouching;
        private Vector2 touchStart;

        /// <summary>
        /// myArrow, the player's marker, is taken for the callers; the stick needs nothing of it.
        /// </summary>
        public JoystickModule(GComponent mainView, ObjArrow myArrow)
        {
            this.mainView = mainView;
            joystick = mainView.GetChild("joystick").asCom;
            thumb = joystick.GetChild("thumb");
            restX = joystick.x;
            restY = joystick.y;
            thumbRestX = thumb.x;
            thumbRestY = thumb.y;
            radius = joystick.width / 2;
            Timers.inst.AddUpdate(update);
        }

        private void update(object param)
        {
            if (mainView.isDisposed)
            {
                Timers.inst.Remove(update);
                return;
            }
            if (Input.GetMouseButtonDown(0))
            {
                isTouching = true;
                touchStart = touchPosition();
                joystick.SetXY(touchStart.x - joystick.width / 2, touchStart.y - joystick.height / 2);
                thumb.SetXY(thumbRestX, thumbRestY);
                EventManager.GetInstance.DispatchEvent("JoystickBegin");
            }
            if (!isTouching)
            {
                return;
            }
            if (Input.GetMouseButton(0))
            {
                Vector2 offset = touchPosition() - touchStart;
                if (offset.magnitude > radius)
                {
                    offset = offset.normalized * radius;
                }
                thumb.SetXY(thumbRestX + offset.x, thumbRestY + offset.y);
            }
            else
            {
                isTouching = false;
                joystick.SetXY(restX, restY);
                thumb.SetXY(thumbRestX, thumbRestY);
            }
        }

        /// <summary>
        /// The touch in UI coordinates: Unity counts mouse y from the bottom, FairyGUI from the
        /// top.
        /// </summary>
        private Vector2 touchPosition()
        {
            Vector3 mouse = Input.mousePosition;
            return GRoot.inst.GlobalToLocal(new Vector2(mouse.x, Screen.height - mouse.y));
        }
    }
}
