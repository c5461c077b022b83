/*
 * In the editor, draws a translucent sphere of radius _Size at the object.
 */
using UnityEngine;

public class gizmosName : MonoBehaviour
{
    public float _Size = 0.25f;

    void OnDrawGizmos()
    {
        Gizmos.color = new Color(1f, 0.092f, 0.016f, 0.5F);
        Gizmos.DrawSphere(transform.position, _Size);
    }
}
