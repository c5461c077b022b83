/*
 * Steers a Rigidbody by mouse drags, plays animations after random delays, and caches prefabs
 * loaded from Resources. On each physics step MoveScript first updates the press state and a
 * throttle, acce, from whether the left button is held. It then adds the drag since the last step
 * to Direction. Unless the throttle has run down to a stop, it turns the body toward Direction
 * and, when a downward ray hits something, sets its velocity from the throttle.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.CrazyBus.Scripts{
public class MoveScript:MonoBehaviour
{
    private Vector3 mousePos = new Vector3(0,0,0);

    private float RotateSensitivity = 0.05f;

    [SerializeField]
    private float sensitivity = 0.01f;

    private Vector3 direction;
    /// <summary>
    /// Writes clamp the stored vector to length 1, so (3,0,4) becomes (0.6,0,0.8), while shorter
    /// vectors are kept as they are.
    /// </summary>
    public Vector3 Direction
    {
        get { return direction; }
        protected set {
            direction = value;
            if (direction.magnitude > 1)
            {
                direction = direction.normalized;
            }
           
        }
    }




    private float MoveSensitivity = 0.5f;

    
    Rigidbody rigid;
    float acce;

    bool isPress;

    bool OutLand;
    // Start is called before the first frame update
    void Start()
    {
        rigid = GetComponent<Rigidbody>();

        controller = GetComponent<CharacterController>();

        layerMask = int.MinValue;
    }



    /// <summary>
    /// OutLand becomes true after leaving a collider tagged "Plene" and false again once one is
    /// entered.
    /// </summary>
    private void OnTriggerExit(Collider other) {
        if(other.tag == "Plene"){
            OutLand = true;
        }
        
    }

    private CharacterController controller;
    float rota;
    private void OnTriggerEnter(Collider other) {
        if(other.tag == "Plene"){
            OutLand = false;
        }

        if(other.gameObject.tag == "Radius"){
            Debug.Log("Exit Radius");
        }

        if(other.gameObject.name == "Speed"){
             Debug.Log("ffffffffffffffffffffffffffff");
        }

    }

    private RaycastHit raycastHit;

    int layerMask;

    bool isHit;

    bool isStop;

    Vector3 lastPos;

    Vector3 skyForward;


    float count;

    private Quaternion nextRot2;


    void FixedUpdate()
    {
        
        Debug.Log(transform.forward);

        UpdateMousePosition();

        UpdateController();

        // While stopped, no rotation or velocity is written and the Rigidbody is left to physics.
        if(isStop){
            return;
        }


        Vector3 targetDir = Direction;
        // Squaring each component while keeping its sign weights the larger axis more: (0.6,0,0.8)
        // becomes (0.36,0,0.64).
        targetDir.x = Mathf.Abs(targetDir.x)* targetDir.x;
        targetDir.z = Mathf.Abs(targetDir.z)* targetDir.z;

        if (targetDir.magnitude > 0)
        {
            // Slerp moves only 5% of the way from the current forward toward the target per step,
            // so a turn is spread over many steps.
            Vector3 newDir =
            Vector3.Slerp(transform.forward, targetDir, RotateSensitivity);
            Quaternion rotation =
            Quaternion.LookRotation(newDir, Vector3.up);
            rigid.transform.rotation = rotation;

             
                   Vector3 down = transform.TransformDirection(Vector3.down);
                    
                    // The ray reaches 3 units along the body's own down. The down force is applied
                    // either way, but velocity is set only while the ray hits.
                    isHit = Physics.Raycast (transform.position, down, out raycastHit,3);
                    AddDownForce();
                    
                    if(!isHit){
                        return;
                    }

            lastPos = Vector3.Lerp(lastPos, newDir, 0.05f);
            // With acce at 1 the speed along forward is 30, scaling linearly with the throttle.
            rigid.velocity = transform.forward * 30 * acce;
            

           
        }


    }


    private void AddDownForce(){
        
        // The push grows with speed: at speed 30 it is 3000 along the body's down, and zero at
        // rest.
        rigid.AddForce(-transform.up * 100 * rigid.velocity.magnitude);
        
    }

     


    void resetHit(object param){

        isHit = true;
    }




    private Vector3 prevPos;
    private Vector3 currentPos;

    private void UpdateMousePosition()
    {
        // Press and release are told from the held state, as a frame with no physics step
        // misses the one-frame down and up events.
        bool mousePressed = Input.GetMouseButton(0);
        bool mouseDown = mousePressed && !isPress;
        bool mouseUp = !mousePressed && isPress;

        // On the first held step both positions end up equal, so a new drag starts with zero
        // offset rather than jumping from the previous one.
        if (mouseDown)
        {
            currentPos = Input.mousePosition;
            prevPos = currentPos;

            isPress = true;
        }
        if (mousePressed)
        {
            mousePos = Input.mousePosition;
            prevPos = currentPos;
            currentPos = Input.mousePosition;

            
        }
        if (mouseUp)
        {
            // Making both positions equal on release keeps the offset at zero until the next
            // press.
            prevPos = currentPos;
            isPress = false;

        }

        if(isPress){
            isStop = false;
            // The cap is checked before adding, so the throttle can overshoot 1 for one step (0.99
            // becomes 1.01) before being set back to 1.
            if(acce>1){
                acce = 1;
            }else{
                acce = acce + Time.deltaTime;


            }
        }else{
            // After release the throttle falls at the same rate. Dropping below zero clamps it and
            // sets isStop, which the next press clears.
            acce = acce - Time.deltaTime;
            if(acce < 0){
                acce = 0;
                isStop = true;
            }
        }
    }





    private void UpdateController(){
        
        // Screen y becomes world z: a drag from (100,200) to (110,180) gives (10,0,-20), scaled to
        // (0.1,0,-0.2) and added to Direction.
        Vector3 offset = currentPos - prevPos;


        offset.z = offset.y;
        offset.y = 0;

        Direction = Direction + offset * sensitivity;
        
    }







}

public  class RandomPlayAni:MonoBehaviour{

    /// <summary>
    /// Plays the Animation after a random 0 to 2 second delay through a FairyGUI timer with a
    /// repeat count of 1.
    /// </summary>
    public void playAni(){

        FairyGUI.Timers.inst.Add( 
        Random.Range(0,2f),1, 
        new FairyGUI.TimerCallback( doPlay)
        );
    }

    private void doPlay(object param){
         gameObject.GetComponent<Animation>().Play();
         
    }
}



/// <summary>
/// Uses the same delayed playback with a 0 to 1 second delay, scheduled on Start and again on each
/// rePlay call.
/// </summary>
public  class RandomPlayAniOnStart:MonoBehaviour{

    // Start is called before the first frame update
    void Start()
    {
        
        FairyGUI.Timers.inst.Add(
        Random.Range(0,1f),1, 
        new FairyGUI.TimerCallback( doPlay)
        );
    }

    public void rePlay()
    {
        FairyGUI.Timers.inst.Add(
        Random.Range(0,1f),1, 
        new FairyGUI.TimerCallback( doPlay)
        );



    }

        private void doPlay(object param){
        gameObject.GetComponent<Animation>().Play();
    }
}




/// <summary>
/// Caches loaded prefabs by resource path in a shared static dictionary and hands out clones.
/// </summary>
public class ResLoadManager{

    public static Dictionary<string,GameObject> dic = new Dictionary<string,GameObject>();

    public static GameObject getRes(string path){
        GameObject temp;
        if(dic.TryGetValue(path,out temp)){
            // Clones from the cache are moved to the origin, undoing the far-off position preLoad
            // gives the prefab. A first-time load keeps the prefab's own position.
            GameObject auto = GameObject.Instantiate(temp);
            auto.transform.position = new Vector3(0,0,0);
            return auto;
        }

        GameObject auto2 = (GameObject)Resources.Load(path);
        dic.Add(path,auto2);
        return  GameObject.Instantiate(auto2);

    }

    //提前预加载资源
    public static void preLoad(string path){
        GameObject auto = (GameObject)Resources.Load(path);
        auto.transform.position = new Vector3(-9999,9999,9999);
        // Dictionary.Add throws on a path already present, so preLoad only works for paths neither
        // method has loaded.
        dic.Add(path,auto);
    }

}

}
