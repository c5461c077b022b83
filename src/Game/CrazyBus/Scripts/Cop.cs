using UnityEngine;

namespace Game.CrazyBus.Scripts{
	public class Cop : MonoBehaviour {
		GameObject player;

		float RotateValue = 6;
		float Speed = 0.4f;

		public void SetTarget(GameObject obj){
			player = obj;
		}


		// Update is called once per frame
		void Update () {
			if (player != null) {
				Vector3 target = player.transform.position - this.transform.position;
				// Turn rate scales with |x| + |z| of the offset.
				this.transform.rotation = Quaternion.RotateTowards (this.transform.rotation, Quaternion.LookRotation (target), (Mathf.Abs (target.x) + Mathf.Abs (target.z)) * RotateValue * Time.deltaTime); 
				// Moves a fixed 0.4 units per frame in local forward, so speed depends on frame
				// rate.
				this.transform.Translate (Vector3.forward * Speed);
			}
		}
	}
}
