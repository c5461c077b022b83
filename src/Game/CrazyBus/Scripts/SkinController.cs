/*
 * Switches the car between three sizes according to the sibling PeopleNum count, checking it every
 * frame against the thresholds 150 and 300. Each switch plays a DOTween pulse up to scale 1.25.
 * The tween's completion callback then calls CarController.ChangeSkinModel and bounces the scale
 * back to 1. The `skin` field remembers the tier already chosen, so a transition starts once per
 * threshold crossing and not every frame. Trigger volumes tagged Speed and Water push the car
 * forward or send it under water and request a respawn.
 */
using UnityEngine;
using Game.CrazyBus.Scripts.UI;
using DG.Tweening;
namespace Game.CrazyBus.Scripts
{
    public class SkinController : MonoBehaviour
    {
        /// <summary>
        /// Cached in Start; Update reads its num every frame, so a PeopleNum component must be on
        /// the same object.
        /// </summary>
        PeopleNum peopleNum;

        /// <summary>
        /// Starts as "Small", so no transition plays while num is below 150; any other value set in
        /// the inspector makes the first Update start a transition.
        /// </summary>
        public string skin = "Small";
        // Start is called before the first frame update
        void Start()
        {
            peopleNum = gameObject.GetComponent<PeopleNum>();
        }

        /// <summary>
        /// Runs on every physics step while the collider overlaps, so a Speed zone keeps adding
        /// force and a Water zone keeps firing for as long as the car stays inside.
        /// </summary>
        void OnTriggerStay(Collider other)
        {
            if (other.gameObject.tag == "Speed")
            {
                // Flattening forward onto the ground plane drops its vertical part; for example,
                // forward (0, 0.6, 0.8) becomes (0, 0, 0.8), not renormalised, so a tilted car
                // gets a smaller push.
                transform.GetComponent<CarController>().AddSpeedForce(Vector3.ProjectOnPlane(transform.forward, Vector3.up));
            }
            else if (other.gameObject.tag == "Water")
            {
                gameObject.GetComponent<PeopleNum>().UnderWater();
                // Listeners receive this car's GameObject as the event payload.
                EventManager.GetInstance.DispatchEvent("RebornCar", this.gameObject);
            }
        }

        public void changeBigCar()
        {
            // The pulse grows to 1.25 over 0.2 s after a 0.1 s delay, and the model is swapped
            // only when it finishes, at the largest scale.
            gameObject.transform.DOScale(new Vector3(1.25f,1.25f,1.25f),0.2f).SetDelay(0.1f).SetEase(Ease.Linear).OnComplete(OnCompleteBig);
            gameObject.transform.Find("shengji2").transform.DOScale(new Vector3(0.0575f, 0.0575f, 0.0575f), 0.2f);

            // Turning the child off and on again raises its disable and enable callbacks, which
            // replays anything that starts on enable.
            gameObject.transform.Find("shengji2").gameObject.SetActive(false);
            gameObject.transform.Find("shengji2").gameObject.SetActive(true);
        }

        void OnCompleteBig()
        {
            GetComponent<CarController>().ChangeSkinModel("Big");
            // After the model swap, the scale settles back to 1 over 0.5 s with a bounce.
            gameObject.transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutBounce);
        }

        public void changeMidCar()
        {
            gameObject.transform.DOScale(new Vector3(1.25f, 1.25f, 1.25f), 0.2f).SetDelay(0.1f).SetEase(Ease.Linear).OnComplete(OnCompleteMid);
            gameObject.transform.Find("shengji1").transform.DOScale(new Vector3(0.0575f, 0.0575f, 0.0575f), 0.2f);

            gameObject.transform.Find("shengji1").gameObject.SetActive(false);
            gameObject.transform.Find("shengji1").gameObject.SetActive(true);
        }
        void OnCompleteMid()
        {
            GetComponent<CarController>().ChangeSkinModel("Mid");
            gameObject.transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutBounce);
        }
        public void changeSmallCar()
        {
            // Dropping to Small has no delay and no effect child, unlike the Mid and Big
            // transitions.
            gameObject.transform.DOScale(new Vector3(1.25f, 1.25f, 1.25f), 0.2f).SetEase(Ease.Linear).OnComplete(OnCompleteSmall);
        }
        void OnCompleteSmall()
        {
            GetComponent<CarController>().ChangeSkinModel("Small");
            gameObject.transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetEase(Ease.OutBounce);
        }




        // Update is called once per frame
        void Update()
        {
            // Worked thresholds: num 149 gives Small, 150 and 299 give Mid, 300 and above give
            // Big. `skin` is set right after the tween starts, so the model itself changes about
            // 0.2–0.3 s later.
            if (peopleNum.num < 150 && skin != "Small")
            {
                changeSmallCar();
                skin = "Small";
            }
            else if (peopleNum.num >= 150 && peopleNum.num < 300 && skin != "Mid")
            {
                changeMidCar();
                skin = "Mid";
            }
            else if (peopleNum.num >= 300  && skin != "Big")
            {
                changeBigCar();
                skin = "Big";
            }
        }
    }
}
