// Stand-in for the car-controller asset: only the control mode that the scripts switch.
using UnityEngine;

public class RCCCarControllerV2 : MonoBehaviour
{
    public bool steeringWheelControl;
}
