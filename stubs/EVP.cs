// Stand-in for EVP, the vehicle-physics asset: the host sets what its physics and the pedals would.
using UnityEngine;

namespace EVP
{
    public class VehicleController : MonoBehaviour
    {
        public float speed;
        public float throttleInput;
        public float brakeInput;
    }

    // Switches between its follow view and its fixed dashboard view.
    public class VehicleCameraController : MonoBehaviour
    {
        public bool IsFixed { get; private set; }

        public void ChangeCamera()
        {
            IsFixed = !IsFixed;
        }
    }
}
