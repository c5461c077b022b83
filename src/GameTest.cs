using UnityEngine;
using DG.Tweening;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Has no behaviour when attached.
/// </summary>
public class GameTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}

}
