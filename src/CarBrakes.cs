using UnityEngine;
using EVP;

public class CarBrakes : MonoBehaviour
{
    VehicleController car;
    Renderer m_Renderer;

    // Use this for initialization
    void Start()
    {
        // This object must be a child of the car, since the controller is read from its parent.
        car = transform.parent.gameObject.GetComponent<VehicleController>();
        m_Renderer = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        // Zero or negative brake input hides the light.
        m_Renderer.enabled = car.brakeInput > 0;
    }
}
