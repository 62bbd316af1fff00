// Stand-in for the car-physics asset (RCC_*): no physics, only the state the scripts set and read.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public float maxspeed;
    public float brakeTorque;
    public float highspeedsteerAngle;
    public float NoS;
    public bool canControl = true;

    /// <summary>Whether the car can be driven.</summary>
    public void SetCanControl(bool state) => canControl = state;
}

public class RCC_Settings
{
    public enum MobileController { TouchScreen, Gyro }

    public MobileController mobileController;
}
