/*
 * Sits on a child of a car. Each frame it casts three short forward rays from the Mid, Left and
 * Right points of the car's skin model. When the car is fast enough and a ray meets layer 10, it
 * resolves the collision. A Cop car striking a car without isCopProtect flags it and pushes it. If
 * that car is the cop's CarAI target, the cop either catches a Car or resets and respawns an Enemy
 * through EventManager events. Two unprotected non-cop cars instead exchange people through
 * PeopleNum, push the hit car scaled by relative size, and trigger shake, an effect and a hit
 * sound.
 */
using UnityEngine;

using Game.CrazyBus.Scripts;
using Game.CrazyBus.Scripts.UI;
using UnityEngine.AI;

public class HitScript : MonoBehaviour
{
	private Rigidbody rb;

	//射线分析
	public float checkLen = 0.15f;
	public float mass = 0.5f;
	private Transform mid;
	private Transform left;
	private Transform right;
	public string skin = "Small";

	private Transform myTran;
	private CarController carcontroller;
	private PeopleNum peopleNum;

	private PeopleNum hitPeopleNum;

	private CarController hitCarcontroller;

	public bool isHit = false;
	//相机
	private Camera camera;
	//碰撞判定中心点
	private Vector3 PosCenter;
	//碰撞判定左点
	private Vector3 PosCenterLeft;
	//碰撞判定右点
	private Vector3 PosCenterRight;

	private Vector3 DirCenter;

	public GameObject effect;

	// Use this for initialization
	void Start ()
	{
		
		// Rigidbody, CarController and PeopleNum are read from the parent, so this object must be
		// a child of the car root.
		rb = transform.parent.GetComponent<Rigidbody> ();
		// camera stays null when this path is absent. The viewport check at the end of a
		// car-to-car hit reads it.
		if (GameObject.Find ("map/Camera/Main Camera") != (null)) {
			camera = GameObject.Find ("map/Camera/Main Camera").GetComponent<Camera> ();
		}
		// The anchor points are looked up once, under the child named by skin.
		mid = gameObject.transform.parent.Find (skin + "/Mid");
		left = gameObject.transform.parent.Find (skin + "/Left");
		right = gameObject.transform.parent.Find (skin + "/Right");
		myTran = gameObject.transform;
		carcontroller = gameObject.transform.parent.gameObject.GetComponent<CarController> ();
		peopleNum = gameObject.transform.parent.gameObject.GetComponent<PeopleNum> ();
	}

	public void changeSkin ()
	{
	}

	// Update is called once per frame
	void Update ()
	{
		// Ray origins and direction are refreshed every frame because the car moves.
		PosCenter = mid.position;
		PosCenterLeft = left.position;
		PosCenterRight = right.position;
		DirCenter = myTran.forward;

		RaycastHit hit;

		float fightSpeed = 1.2f;

		// Cars tagged Car start hitting at 0.6 speed, half the 1.2 used for others.
		if (gameObject.transform.parent.gameObject.tag == "Car") {
			fightSpeed = 0.6f;
		}

		if (rb.velocity.magnitude > fightSpeed) {

			// Ray length grows with car size. An unrecognised skinName keeps the previous
			// checkLen.
			if (carcontroller.skinName == "Small") {
				checkLen = 0.15f;
			} else if (carcontroller.skinName == "Mid") {
				checkLen = 0.2f;
			} else if (carcontroller.skinName == "Big") {
				checkLen = 0.25f;
			}

			// Rays are tried mid, left, right, and the first hit stops the chain and fills hit.
			// Only colliders on layer 10 count.
			if (Physics.Raycast (PosCenter, DirCenter, out hit, checkLen, 1 << 10) || Physics.Raycast (PosCenterLeft, DirCenter, out hit, checkLen, 1 << 10) || Physics.Raycast (PosCenterRight, DirCenter, out hit, checkLen, 1 << 10)) {

				// The collider's HitAssist points at the car root that carries PeopleNum and
				// CarController.
				GameObject hitGameObject = hit.collider.gameObject.GetComponent<HitAssist> ().rootGameObject;

				hitPeopleNum = hitGameObject.GetComponent<PeopleNum> ();

				hitCarcontroller = hitGameObject.GetComponent<CarController> ();

				if (this.gameObject.transform.parent.gameObject.tag == "Cop" && !hitCarcontroller.isCopProtect) {

					// Flagging isCopProtect at once stops cops from re-hitting this car on
					// following frames while the flag stays set.
					hitCarcontroller.isCopProtect = true;
					//对警车时
					if (hitGameObject == this.gameObject.transform.parent.gameObject.GetComponent<CarAI> ().Target) {
						
						if (hitGameObject.tag == "Car") {

							UIManager.GetInstance ().showCatch (hitGameObject);

							AudioManager.instance.shakeLong ();

							// With fightBuff 5, the catch passes a 0.5 factor to CopHitPeople.
							if (InitGame.fightBuff == 5) {
								hitPeopleNum.CopHitPeople (0.5f);
							} else {
								hitPeopleNum.CopHitPeople ();
							}
							

						} else if (hitGameObject.tag == "Enemy") {
							hitGameObject.GetComponent<Rigidbody> ().isKinematic = true;
							// ResetCop is sent first, then people are refreshed at the enemy's
							// position, then the enemy is respawned.
							EventManager.GetInstance.DispatchEvent ("ResetCop", null);
							EventManager.GetInstance.DispatchEvent ("RefreshPeople", hitGameObject.transform.position);
							EventManager.GetInstance.DispatchEvent ("RebornCar", hitGameObject);
							hitPeopleNum.CopHitPeople ();
						}

						hitCarcontroller.AddHitForce (transform.parent.forward, true);
						GameObject eff = GameObject.Instantiate (effect, hit.point, Quaternion.identity, transform) as GameObject;
						eff.AddComponent<Effect> ();
					} 
					else if (hitCarcontroller.gameObject.tag != "Cop")
					{
						// A cop still pushes a car that is not its target, but no people change. A
						// cop never pushes another cop here.
						hitCarcontroller.AddHitForce (transform.parent.forward, true);
						GameObject eff = GameObject.Instantiate (effect, hit.point, Quaternion.identity, transform) as GameObject;
						eff.AddComponent<Effect> ();
					}
					
				} else if (this.gameObject.transform.parent.gameObject.tag != "Cop" && hitGameObject.tag != "Cop" && !carcontroller.isProtect && !hitCarcontroller.isProtect) {

					// A smaller car pushes a bigger one less. Small into Big uses 0.1 of the
					// force, Small into Mid or Mid into Big uses 0.2, and every other pairing uses
					// full force.
					float param = 1f;
					if (carcontroller.skinName == "Small" && hitCarcontroller.skinName == "Mid") {
						param = 0.2f;
					} else if (carcontroller.skinName == "Small" && hitCarcontroller.skinName == "Big") {
						param = 0.1f;
					} else if (carcontroller.skinName == "Mid" && hitCarcontroller.skinName == "Big") {
						param = 0.2f;
					}

					if (!carcontroller.setCop) {
						if (UIManager.GetInstance ().getFight ().count < 60) {	//正常碰撞加人	
							// By default the hitter gains 10 and the hit car gets HitPeople3.
							// fightBuff 4 with the hitter tagged Car raises this to 15 and a 1.5
							// factor. fightBuff 5 with the hit car tagged Car lowers it to 5 and
							// 0.5.
							if (peopleNum.gameObject.tag == "Car" && InitGame.fightBuff == 4) {
								peopleNum.AddPeople (15, true);
								hitPeopleNum.HitPeople3 (1.5f);
							} else if (hitPeopleNum.gameObject.tag == "Car" && InitGame.fightBuff == 5) {
								peopleNum.AddPeople (5, true);
								hitPeopleNum.HitPeople3 (0.5f);
							} else {
								peopleNum.AddPeople (10, true);
								hitPeopleNum.HitPeople3 ();
							}
						} else {
							if (peopleNum.gameObject.tag == "Car" && InitGame.fightBuff == 4) {
								peopleNum.AddPeople (15, true);
								hitPeopleNum.HitPeople3 (1.5f);
							} else if (hitPeopleNum.gameObject.tag == "Car" && InitGame.fightBuff == 5) {
								peopleNum.AddPeople (5, true);
								hitPeopleNum.HitPeople3 (0.5f);
							} else {
								peopleNum.AddPeople (10, true);
								hitPeopleNum.HitPeople3 ();
							}
						}
						hitCarcontroller.AddHitForce (transform.parent.forward * param, true);
					} else {
						// With setCop the exchange is larger and uses HitPeople2: 20 by default,
						// or 25 and 15 under the same buff conditions.
						if (peopleNum.gameObject.tag == "Car" && InitGame.fightBuff == 4) {
							peopleNum.AddPeople (25, true);
							hitPeopleNum.HitPeople2 (1.25f);
						} else if (hitPeopleNum.gameObject.tag == "Car" && InitGame.fightBuff == 5) {
							peopleNum.AddPeople (15, true);
							hitPeopleNum.HitPeople2 (0.75f);
						} else {
							peopleNum.AddPeople (20, true);
							hitPeopleNum.HitPeople2 ();
						}
						hitCarcontroller.AddHitForce (transform.parent.forward * param, true);
					}
					// Every valid car-to-car hit gives the hitter a speed boost.
					carcontroller.AddSpeed ();

					if (hitGameObject.tag == "Car") {
						AudioManager.instance.shakeLong ();
					}
					if (this.gameObject.transform.parent.gameObject.tag == "Car") {
						AudioManager.instance.shakeLong ();
					}
					// AI-driven cars pick a new target through ChangeTarget3 after a hit.
					if (this.gameObject.transform.parent.gameObject.GetComponent<CarAI> ().enabled) {						
						this.gameObject.transform.parent.gameObject.GetComponent<CarAI> ().ChangeTarget3 ();	
					}

					// The effect spawns at the ray's hit point, parented to this object.
					GameObject eff = GameObject.Instantiate (effect, hit.point, Quaternion.identity, transform) as GameObject;
					eff.AddComponent<Effect> ();

					Vector3 pos = camera.WorldToViewportPoint (hitGameObject.transform.position);
					// The hit sound plays only when the hit car's viewport coordinates both lie
					// strictly between 0 and 1.
					if (pos.x > 0 && pos.x < 1 && pos.y > 0 && pos.y < 1) {
						AudioManager.instance.playHit ();
					}
				}

			}
		}
		
	}

	void resetHitFlag (object param)
	{
		// The argument is not used.
		isHit = false;
	}

	void OnTriggerEnter (Collider other)
	{
		
	}

	private void changeTarget ()
	{
		
		// The AI is sent to the scene object named Point, only when the parent has a CarAI.
		if (transform.parent.GetComponent<CarAI> () != null) {
			transform.parent.GetComponent<CarAI> ().ChangeTarget (GameObject.Find ("Point"));
		}
		
	}
}
