/*
 * Turns the object every frame by dir × speed degrees per second.
 */
using UnityEngine;

public class SimpleRotation : MonoBehaviour
{
	public int speed=10;
	public Vector3 dir=new Vector3(0,1,0);
    void Start()
    {
        
    }

    void Update()
    {
		transform.Rotate(dir*Time.deltaTime* speed);
    }
}
