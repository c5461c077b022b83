/*
 * Tracks which objects on the "Car" layer are inside this object's trigger and toggles two child
 * objects to match. While at least one is inside, child "lv" is shown and "huang" hidden; once the
 * last one leaves, this reverses.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Game.CrazyBus.Scripts
{
    public class Shop : MonoBehaviour
    {
        private Vector3 pos;
        public List<GameObject> colliders=new List<GameObject>();
        public List<GameObject> TargetCar=new List<GameObject>();

        // Start is called before the first frame update
        void Start()
        {
            pos = this.transform.position;
        }

        // Update is called once per frame
        void Update()
        {

        }

        private void OnTriggerEnter(Collider other)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer("Car"))
            {
                // Each enter adds an entry even for an object already listed, so a car with two
                // colliders is listed twice and must fire two exits before the count reaches zero.
                colliders.Add(other.gameObject);
                // Transform.Find returns null when the named child is missing, so a missing "lv"
                // or "huang" child throws here.
                this.transform.Find("lv").gameObject.SetActive(true);
                this.transform.Find("huang").gameObject.SetActive(false);
            }
        }
        private void OnTriggerExit(Collider other)
        {
            if (other.gameObject.layer == LayerMask.NameToLayer("Car"))
            {
                colliders.Remove(other.gameObject);
                if (colliders.Count == 0)
                {
                    this.transform.Find("lv").gameObject.SetActive(false);
                    this.transform.Find("huang").gameObject.SetActive(true);
                }
            }
        }
    }
}
