using System.Collections.Generic;
using DW;
using UnityEngine;

/// <summary>
/// Drives a rival or police car toward Target by pressing its CarController's mobile buttons
/// each physics step. Reaching one of pointList's points sends it on to another of them.
/// </summary>
public class CarAI : MonoBehaviour
{
    public List<GameObject> pointList = new List<GameObject>();
    public bool isCop;
    public GameObject Target;

    /// <summary>
    /// Within this many degrees either side of the car's forward the target counts as ahead.
    /// </summary>
    private const float aheadAngle = 5f;

    /// <summary>
    /// Ground distance at which a point of pointList counts as reached.
    /// </summary>
    private const float reachDistance = 0.5f;

    public void ChangeTarget(GameObject target)
    {
        Target = target;
    }

    /// <summary>
    /// Targets a random point of pointList; a car without points keeps its target.
    /// </summary>
    public void ChangeTarget3()
    {
        if (pointList != null && pointList.Count > 0)
        {
            Target = MathUtil.randomList(pointList);
        }
    }

    /// <summary>
    /// Gives the car's CarController a small random change of top speed.
    /// </summary>
    public void F_RandomCarValues()
    {
        GetComponent<CarController>().randomSpeedOffset = Random.Range(-0.1f, 0.1f);
    }

    void FixedUpdate()
    {
        if (!Target)
        {
            return;
        }
        if (pointList != null && pointList.Contains(Target) && groundOffset().magnitude <= reachDistance)
        {
            changeToOtherPoint();
        }

        // In the car's own space: x below 0 puts the target on the left, z is ahead.
        Vector3 local = transform.InverseTransformDirection(groundOffset());
        float angle = Mathf.Atan2(local.x, local.z) * Mathf.Rad2Deg;

        CarController car = GetComponent<CarController>();
        car.b_btn_Acce = true;
        if (Mathf.Abs(angle) <= aheadAngle)
        {
            car.b_btn_Left = false;
            car.b_btn_Right = false;
        }
        else if (local.x < 0f)
        {
            car.b_btn_Left = true;
            car.b_btn_Right = false;
        }
        else
        {
            car.b_btn_Left = false;
            car.b_btn_Right = true;
        }
    }

    /// <summary>
    /// From the car to the target, height ignored.
    /// </summary>
    private Vector3 groundOffset()
    {
        Vector3 offset = Target.transform.position - transform.position;
        offset.y = 0f;
        return offset;
    }

    /// <summary>
    /// Targets a random point of pointList other than the current target, when there is one.
    /// </summary>
    private void changeToOtherPoint()
    {
        List<GameObject> others = new List<GameObject>(pointList);
        others.Remove(Target);
        if (others.Count > 0)
        {
            Target = MathUtil.randomList(others);
        }
    }
}
