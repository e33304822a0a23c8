using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;

public class KillCivilians : MonoBehaviour
{
    //Ragdolls for different civilians
    public GameObject WomenCivilianRagDoll;
    public GameObject FatherCivilianRagDoll;
    public GameObject SalesManRagDoll;

    RCCCarControllerV2 CarController;
    //ragdolls waiting to be hidden, oldest first, as their delayed calls fire in that order
    Queue<GameObject> ShownRagdolls = new Queue<GameObject>();

    //Control changing sprites
    public Sprite SteeringWheel;
    public Sprite ButtonsTexture;
    public AudioClip HornSound;
    public Image ControlImage;

    //Assuring that the control method is changed
    private bool IsControlChanged;

    private void Start()
    {
    }

    private void Update()
    {
    }

    void OnTriggerEnter(Collider other)
    {
        // The match is on the exact object name, not a tag.
        if (other.gameObject.name == "DeadZone")
        {
            AdmobAd.Instance().LoadInterstitialAd(false);

            AudioListener.pause = true;
            Time.timeScale = 0;
            // The fail panel used here belongs to passenger_stop_manage, not to GameController.
            passenger_stop_manage.Instance.levelFailedGUI.SetActive(true);

        }
    }

    //Checking if an object is a civilian and ragdoll it
    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "Traffic")
        {
            // Objects tagged Traffic need an AudioSource.
            other.gameObject.GetComponent<AudioSource>().PlayOneShot(HornSound);
        }

        if (other.gameObject.tag == "CivilianWoman")
        {
            // Each civilian type reuses one ragdoll, which is moved to the hit spot and then
            // hidden after 5 seconds.
            WomenCivilianRagDoll.transform.position = other.gameObject.transform.position;
            Destroy(other.gameObject);
            WomenCivilianRagDoll.SetActive(true);
            // Each delayed hide takes the oldest shown ragdoll, the one shown 5 seconds before.
            ShownRagdolls.Enqueue(WomenCivilianRagDoll);
            // Only the woman ragdoll has its BoxCollider turned off, after 1 second. Invoke delays
            // follow scaled time, so they stall while paused.
            Invoke("DisableColliders", 1);

            Invoke("DisableRag", 5);

        }

        if (other.gameObject.tag == "CivilianFather")
        {
            FatherCivilianRagDoll.transform.position = other.gameObject.transform.position;
            Destroy(other.gameObject);
            FatherCivilianRagDoll.SetActive(true);
            ShownRagdolls.Enqueue(FatherCivilianRagDoll);
            Invoke("DisableRag", 5);
        }

        if (other.gameObject.tag == "CivilianSalesman")
        {
            SalesManRagDoll.transform.position = other.gameObject.transform.position;
            Destroy(other.gameObject);
            SalesManRagDoll.SetActive(true);
            ShownRagdolls.Enqueue(SalesManRagDoll);
            Invoke("DisableRag", 5);
        }
    }

    //disabling the ragdoll colliders
    void DisableColliders()
    {
        WomenCivilianRagDoll.GetComponent<BoxCollider>().enabled = false;
        

    }
    //disabling the ragdoll object
    void DisableRag()
    {
        ShownRagdolls.Dequeue().SetActive(false);

    }

    //Changing the controls from steering to buttons
    public void ChangeControls()
    {
        // The flag ensures only one branch runs; otherwise the second check would undo the first.
        IsControlChanged = false;

        if (gameObject.GetComponent<RCCCarControllerV2>().steeringWheelControl == true && IsControlChanged == false)
        {
            // The image shows the sprite of the mode being switched away from.
            ControlImage.overrideSprite = SteeringWheel;
            gameObject.GetComponent<RCCCarControllerV2>().steeringWheelControl = false;
            IsControlChanged = true;
        }
        if (gameObject.GetComponent<RCCCarControllerV2>().steeringWheelControl == false && IsControlChanged == false)
        {
            ControlImage.overrideSprite = ButtonsTexture;
            gameObject.GetComponent<RCCCarControllerV2>().steeringWheelControl = true;
            IsControlChanged = true;
        }
    }
}
