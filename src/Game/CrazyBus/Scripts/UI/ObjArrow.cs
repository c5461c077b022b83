/*
 * Keeps a UI marker for one world object: a DirectionGuide component added to the host view's
 * arrow container and refreshed every frame by update. Each frame it projects the target into UI
 * space. While the point is inside a 50-unit margin, the marker sits on it with large text.
 * Otherwise it shows a rotated direction icon with small text and hands placement to
 * ObjArrowManager, which stacks markers in the screen corners. When the target carries PeopleNum,
 * that count drives the text, a pulse transition and self-removal. Each removal path also calls
 * RemoveItem, so the corner lists drop the disposed component.
 */
using DG.Tweening;
using FairyGUI;
using UnityEngine;

namespace Game.CrazyBus.Scripts.UI
{
    public class ObjArrow : BaseSprite
    {

        public GameObject target;
        public GComponent arrow;
        private Camera camera;
        private float width;
        private float height;
        private int count;
        public Vector3 UiRotational = Vector3.zero;
        public Vector3 UiStational = Vector3.zero;
        public bool isCop;
        public bool isScreen;
        public bool isOnScreen;
        /// <summary>
        /// This is the marker state set at construction. Update restores it after showing the
        /// on-screen cop state 3.
        /// </summary>
        private int copIndex;


        public Vector3 onScreenPositionOffset = new Vector3(0f, 0.2f, 0f);
        public float offScreenPositionOffset = 0.7f;


        private float lastUpdateTime;

        /// <summary>
        /// The indexs argument picks the icon style. The num argument picks the state of controller
        /// c1: 100 gives 4, any other positive value gives 1, 0 gives 0, and -1 gives 2. Any other
        /// negative value leaves c1 at its default.
        /// </summary>
        public ObjArrow(GameObject obj, GComponent mainView,int indexs, string name, int num = 0)
        {
            target = obj;
            camera = GameObject.Find("map/Camera/Main Camera").GetComponent<Camera>();
            arrow = UIPackage.CreateObject("UI_CrazyBus", "DirectionGuide") as GComponent;
            mainView.GetChild("arrow").asCom.AddChild(arrow);
            arrow.GetChild("icon").asCom.GetController("c1").selectedIndex = indexs;
            arrow.GetChild("nameTf").text = name;
            arrow.GetChild("numTf").text = num + "";
            arrow.GetChild("numTf2").text = num + "";
            if (num > 0)
            {
                if (num == 100)
                {
                    arrow.GetController("c1").selectedIndex = 4;
                }
                else
                {
                    arrow.GetController("c1").selectedIndex = 1;
                }
            }
            else if (num == 0)
            {
                arrow.GetController("c1").selectedIndex = 0;
            }
            else if (num == -1)
            {
                arrow.GetController("c1").selectedIndex = 2;
            }
            copIndex = arrow.GetController("c1").selectedIndex;
            count = 0;
            width = GRoot.inst.width;
            height = GRoot.inst.height;
            doFrame(update, null);
            if (obj.GetComponent<PeopleNum>() != null)
            {
                obj.GetComponent<PeopleNum>().nameStr = name;
                if (obj.tag == "Enemy")
                {
                    // Enemies get a random level from 0 to 4, because the upper bound of the
                    // integer Range is excluded.
                    obj.GetComponent<PeopleNum>().levels = Random.Range(0, 5);
                }
            }
        }

        public void RemoveSelf()
        {
            arrow.RemoveFromParent();
            arrow.Dispose();
            ObjArrowManager.GetInstance().RemoveItem(arrow);
            this.dispose();
        }


        /// <summary>
        /// Like RemoveSelf, this also drops the arrow from the corner stacks.
        /// </summary>
        public void hide()
        {
            arrow.Dispose();
            ObjArrowManager.GetInstance().RemoveItem(arrow);
            this.dispose();
        }

        private void update(object param)
        {
            if (target.GetComponent<PeopleNum>() != null)
            {
                arrow.GetChild("numTf").text = (int)target.GetComponent<PeopleNum>().num + "";
                arrow.GetChild("numTf2").text = (int)target.GetComponent<PeopleNum>().num + "";
                // A rise in the count since the last frame plays pulse t0. Because count starts at
                // 0, a target that already carries people pulses on the first frame.
                if (count < target.GetComponent<PeopleNum>().num)
                {
                    arrow.GetTransition("t0").Play();
                }
                count = (int)target.GetComponent<PeopleNum>().num;
                // Only a marker whose c1 is currently 1 removes itself when the count reaches
                // zero. The return skips positioning the component that was just disposed.
                if (arrow.GetController("c1").selectedIndex == 1 && count <= 0)
                {
                    this.arrow.RemoveFromParent();
                    this.arrow.Dispose();
                    ObjArrowManager.GetInstance().RemoveItem(arrow);
                    this.dispose();
                    return;
                }
            }

            var pos = camera.WorldToScreenPoint(target.transform.position + onScreenPositionOffset);

            // A negative z means the target is behind the camera. Negating the vector mirrors the
            // screen coordinates so the direction calculation still gives a usable side.
            if (pos.z < 0f) pos *= -1f;

            // Unity screen y grows upward, while FairyGUI global y grows downward.
            pos.y = Screen.height - pos.y;

            pos = GRoot.inst.GlobalToLocal(pos);

            // The angle is taken from the screen centre before clamping. For example, a point
            // straight above the centre (x = width/2, y < height/2) gives atan2(0, negative) = π,
            // so the icon rotates 180°.
            var angle = Mathf.Atan2(-pos.x + width * 0.5f, pos.y - height * 0.5f);

            pos.x = Mathf.Clamp(pos.x, 50, width - 50f);
            pos.y = Mathf.Clamp(pos.y, 50, height - 50f);

            // The test uses strict inequalities, so a coordinate that was clamped to exactly 50 or
            // to size − 50 counts as off-screen.
            if ((50f < pos.x && pos.x < width - 50f) && (50f < pos.y && pos.y < height - 50))
            {
                arrow.GetChild("icon").visible = false;
                arrow.GetChild("policeIcon").visible = false;
                arrow.GetChild("peopleIcon").visible = false;
                arrow.GetChild("icon").rotation = 0;
                // Sizes are rewritten only when they differ, and this same check gates the numTf
                // visibility toggle.
                if (arrow.GetChild("numTf").asTextField.textFormat.size != 40)
                {
                    arrow.GetChild("numTf").asTextField.textFormat.size = 40;
                    arrow.GetChild("numTf2").asTextField.textFormat.size = 50;
                    arrow.GetChild("numTf").visible = true;
                }
                // Any corner tween started by ResetPoint is stopped so it cannot pull the marker
                // away from the target.
                GTween.Kill(arrow);
                arrow.SetXY(pos.x, pos.y);
                if (isCop)
                {
                    arrow.GetController("c1").selectedIndex = 3;
                }
                else
                {
                    arrow.GetController("c1").selectedIndex = copIndex;
                }
                isScreen = true;
            }
            else
            {
                // The marker falls back to its construction state, because state 3 applies only
                // while the target is on screen.
                arrow.GetController("c1").selectedIndex = copIndex;
                isScreen = false;
                arrow.GetChild("icon").visible = true;
                arrow.GetChild("policeIcon").visible = true;
                arrow.GetChild("peopleIcon").visible = true;
                arrow.GetChild("icon").rotation = (angle) * Mathf.Rad2Deg;
                if (arrow.GetChild("numTf").asTextField.textFormat.size != 20)
                {
                    arrow.GetChild("numTf").asTextField.textFormat.size = 20;
                    arrow.GetChild("numTf2").asTextField.textFormat.size = 25;
                    arrow.GetChild("numTf").visible = false;
                }
                //设置左右上下
                ObjArrowManager.GetInstance().ResetPoint(arrow, pos.x, pos.y);
            }
        }
    }

}
