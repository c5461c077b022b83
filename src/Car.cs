/*
 * Each physics step copies the world poses of the first four WheelColliders onto the matching
 * wheel meshes, then sets the Rigidbody's velocity to 89.408 units along the car's forward axis.
 * Mouse-button state gives a drag delta (currentPos minus prevPos) and a value acce that rises
 * toward 1 while the button is held and falls to 0 after release, where isStop becomes true;
 * UpdateController turns the drag delta into Direction.
 */
using Game.CrazyBus.Scripts;
using Game.CrazyBus.Scripts.UI;
using UnityEngine;

public class Car : MonoBehaviour {
	public WheelCollider[] m_WheelColliders;
	public GameObject[] m_WheelMeshes;

	float acce = 0;
	bool isPress;
	bool isStop;
	Vector3 direction;
	Vector3 prevPos;
	Vector3 currentPos;
	Vector3 mousePos = new Vector3 (0,0,0);
	[SerializeField] float sensitivity=0.01f;
	public Vector3 Direction
	{
		get { return direction; }
		protected set
		{
			direction = value;
			// The setter clamps the length to 1, so (3,0,4) becomes (0.6,0,0.8).
			if (direction.magnitude > 1.0f)
			{
				direction = direction.normalized;
			}
		}
	}


	
	void Start () 
	{
		
	}
	
	void FixedUpdate () 
	{		
		for (int i = 0; i < 4; i++) {

			Quaternion quat;
			Vector3 position;

			m_WheelColliders [i].GetWorldPose (out position, out quat);
			m_WheelMeshes [i].transform.position = position;
			m_WheelMeshes [i].transform.rotation = quat;
		}
		GetComponent<Rigidbody> ().velocity =  89.408f * transform.forward ;

	}
	void UpdateMousePosition(){
		var bMouse = Input.GetMouseButtonDown (0);

		var bStay = Input.GetMouseButton (0);

		var bMouseUp = Input.GetMouseButtonUp (0);

		if (bMouse) {
			currentPos = Input.mousePosition;
			prevPos = currentPos;
			isPress = true;
		}

		if (bStay) {

			mousePos = Input.mousePosition;

			prevPos = currentPos;

			currentPos = Input.mousePosition;
		}

		if (bMouseUp) {
			prevPos = currentPos;
			isPress = false;
		}

		if (isPress) {
			isStop = false;
			if(acce> 1)
				acce = 1;
			else
				acce += Time.deltaTime;
		}
		else{			
			acce -= Time.deltaTime;
			if (acce < 0) {
				acce = 0;
				isStop = true;
			}
		}
	}
	void UpdateController(){

		Vector3 mouse =  currentPos - prevPos;

		// The vertical screen drag becomes world z and y is zeroed, so steering stays on the
		// ground plane.
		mouse.z = mouse.y;
		mouse.y = 0;

		Direction += mouse * sensitivity;
	}
}
