// Stand-in for InitMobileInputs, a racing kit's on-screen buttons (none here): it only keeps the
// car its buttons would drive.
using UnityEngine;

public class InitMobileInputs : MonoBehaviour
{
    private CarController carController;

    public void F_InitMobileButtons(GameObject car)
    {
        carController = car.GetComponent<CarController>();
    }
}
