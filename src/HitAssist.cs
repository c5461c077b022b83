using UnityEngine;

/// <summary>
/// Points a child collider back at the vehicle that owns it.
/// </summary>
public class HitAssist : MonoBehaviour {

	public GameObject rootGameObject;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
