/*
 * In the editor, draws a filled and a wire cube in GizmoColor that match the object's position,
 * rotation and scale.
 */
using UnityEngine;

public class gizmosCube : MonoBehaviour
{
    public Color GizmoColor = new Color(0f, 0.9f, 1f, 0.5f);

    void OnDrawGizmos()
    {

        Gizmos.color = GizmoColor;
        Matrix4x4 rotationMatrix = Matrix4x4.TRS(transform.position, transform.rotation, transform.localScale);
        Gizmos.matrix = rotationMatrix;
        // Under the TRS matrix, this unit cube maps onto the object's scaled box.
        Gizmos.DrawCube(Vector3.zero, Vector3.one);
        Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
    }
}
