/*
 * Spins a display car and, every 120 frames while rotate is set, moves through three child models
 * in the order small, mid, big with a DOTween scale pop. Start caches the children and their
 * effect objects, and resetCar also caches them if it runs before Start. resetCar then stops the
 * spin and shows only the small model in a fixed pose. Each change method grows the root to 35 and
 * flashes the effect tied to the outgoing model, and its completion callback swaps the models and
 * bounces the root back to 28.
 */
using UnityEngine;
using DG.Tweening;

namespace Game.CrazyBus.Scripts
{
    public class AutoRotate : MonoBehaviour
    {
        /// <summary>
        /// Counts frames since the last model change. resetCar does not clear it, so the first
        /// change after a reset can come in fewer than 120 frames.
        /// </summary>
        int count;
        /// <summary>
        /// Picks the next model modulo 3. After a reset it is 0, so the first change gives 1 (mid),
        /// then 2 (big), then 3 (small).
        /// </summary>
        int skinCount;


        Transform small;
        Transform mid;
        Transform big;

        Transform root;
        GameObject smallEffect;
        GameObject midEffect;
        GameObject bigEffect;

        public bool rotate;
        // Use this for initialization
        void Start()
        {
            small = this.gameObject.transform.Find("scar");
            mid = this.gameObject.transform.Find("zcar");
            big = this.gameObject.transform.Find("bcar");
            root = this.gameObject.transform;
            smallEffect = this.gameObject.transform.Find("shengji1").gameObject;
            midEffect = this.gameObject.transform.Find("shengji2").gameObject;
            bigEffect = this.gameObject.transform.Find("shengji3").gameObject;
        }
        public void resetCar()
        {
            rotate = false;
            skinCount = 0;
            // A null small means Start has not run yet, so the lookups are done here. They need
            // the named children to exist, because Find returns null and the .gameObject access
            // would then throw.
            if (small == null)
            {
                small = this.gameObject.transform.Find("scar");
                mid = this.gameObject.transform.Find("zcar");
                big = this.gameObject.transform.Find("bcar");
                root = this.gameObject.transform;
                smallEffect = this.gameObject.transform.Find("shengji1").gameObject;
                midEffect = this.gameObject.transform.Find("shengji2").gameObject;
                bigEffect = this.gameObject.transform.Find("shengji3").gameObject;
            }
            small.gameObject.SetActive(true);
            mid.gameObject.SetActive(false);
            big.gameObject.SetActive(false);
            root.transform.localEulerAngles = new Vector3(17.492f, -509.982f, 9.852f);
        }
        // Update is called once per frame
        void Update()
        {
            if (!rotate)
                return;
            count++;
            if (count == 120)
            {
                count = 0;
                skinCount++;
                if (skinCount % 3 == 0)
                {
                    changeSmallCar();
                }
                else if (skinCount % 3 == 1)
                {
                    changeMidCar();
                }
                else if (skinCount % 3 == 2)
                {
                    changeBigCar();
                }
            }
            // Rotates one degree per frame about the local up axis, so the speed follows the frame
            // rate, for example 60 degrees a second at 60 fps.
            this.gameObject.transform.Rotate(Vector3.up);
        }

        public void changeSmallCar()
        {
            // Grows to 35 over 0.2 s after a 0.1 s delay, and the swap waits for completion so the
            // model changes at the largest size.
            root.DOScale(new Vector3(35, 35, 35), 0.2f).SetDelay(0.1f).SetEase(Ease.Linear).OnComplete(OnCompleteSmall);
            bigEffect.transform.DOScale(new Vector3(.8f, .8f, .8f), 0.2f);
            // Turning the effect off and on again restarts whatever it runs on enable, so it
            // replays each time even if it was still active.
            bigEffect.SetActive(false);
            bigEffect.SetActive(true);
        }
        void OnCompleteSmall()
        {
            // Skips the swap if rotation stopped mid-tween, so a reset keeps the small model
            // shown; the size always bounces back.
            if (rotate)
            {
                big.gameObject.SetActive(false);
                small.gameObject.SetActive(true);
            }
            root.DOScale(new Vector3(28, 28, 28), 0.5f).SetEase(Ease.OutBounce);
        }
        public void changeMidCar()
        {
            
            root.DOScale(new Vector3(35, 35, 35), 0.2f).SetDelay(0.1f).SetEase(Ease.Linear).OnComplete(OnCompleteMid);
            smallEffect.transform.DOScale(new Vector3(1, 1, 1), 0.2f);
            smallEffect.SetActive(false);
            smallEffect.SetActive(true);
        }
        void OnCompleteMid()
        {
            // As in OnCompleteSmall, a stopped rotation skips the swap but still restores the
            // scale.
            if (rotate)
            {
                small.gameObject.SetActive(false);
                mid.gameObject.SetActive(true);
            }
            root.DOScale(new Vector3(28, 28, 28), 0.5f).SetEase(Ease.OutBounce);
        }
        public void changeBigCar()
        {
            
            root.DOScale(new Vector3(35, 35, 35), 0.2f).SetDelay(0.1f).SetEase(Ease.Linear).OnComplete(OnCompleteBig);
            midEffect.transform.DOScale(new Vector3(1, 1, 1), 0.2f);
            midEffect.SetActive(false);
            midEffect.SetActive(true);
        }
        void OnCompleteBig()
        {
            if (rotate)
            {
                // Hides the mid model, which the cycle left showing before a big change.
                mid.gameObject.SetActive(false);
                big.gameObject.SetActive(true);
            }
            root.DOScale(new Vector3(28, 28, 28), 0.5f).SetEase(Ease.OutBounce);
        }
    }
}
