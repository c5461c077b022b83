// Stand-in for ShadowProjector, a projector-shadow renderer (nothing is drawn here): it only
// keeps the camera its shadows follow.
using UnityEngine;

public class ShadowProjector : MonoBehaviour
{
    private GameObject followedCamera;

    public void setCamera(GameObject camera)
    {
        followedCamera = camera;
    }

    /// <summary>
    /// Follows the fight map's camera; the map must be active to be found.
    /// </summary>
    public void setCamera2()
    {
        followedCamera = GameObject.Find("map/Camera/Main Camera");
    }
}
