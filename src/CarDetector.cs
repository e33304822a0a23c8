/*
 * Runs a lane-following driving level from the player car's trigger contacts, recognising objects
 * only by their GameObject name and writing flags and warning text to the shared GameController
 * singleton. Paths form an ordered array. Touching a path's "End" hides that path and shows the
 * next, and passing the last one reveals the destination. IsStart means the car has entered the
 * current path's "Detector" lane volume, and IsEnd means every path is done. A repeating 15-second
 * check warns when the car is off the path or still has to reach the destination, and any physical
 * collision fails the game.
 */
using UnityEngine;
using UnityEngine.UI;
using EVP;

public class CarDetector : MonoBehaviour
{
    public bool IsStart;
    public bool IsEnd;

    private void Start()
    {
        // The first check runs 15 seconds after start; CheckCarLane reschedules itself, so it
        // repeats every 15 seconds while the component lives.
        Invoke("CheckCarLane", 15);
    }
    void Update()
    {

    }
    void CheckCarLane()
    {
       
            // Warns about the path only while the car is outside the lane and the destination has
            // not been revealed yet.
            if (!IsStart && !GameController.Instance.Destination.activeInHierarchy)
            {
                GameController.Instance.WarningText.transform.parent.gameObject.SetActive(true);
                GameController.Instance.WarningText.text = "Please Follow Your Path";
                GameController.Instance.WarningText.gameObject.SetActive(true);
            }
            if (GameController.Instance.Destination.activeInHierarchy)
            {
                GameController.Instance.WarningText.transform.parent.gameObject.SetActive(true);
                GameController.Instance.WarningText.text = "FInd Your Destination To Finish";
                GameController.Instance.WarningText.gameObject.SetActive(true);
            }
        // This self-reschedule keeps the loop going; without it the check would run only once.
        Invoke("CheckCarLane", 15);


    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Coin")
        {
            Destroy(other.gameObject);
            // Each coin pickup adds 10 to the cash.
            GameController.Instance.Currentcash += 10;

        }
        if (other.gameObject.name == "SchoolArea")
        {
            // Islimit is cleared again on exit, but IsInSchoolArea is never set back to false
            // here.
            GameController.Instance.Islimit = true;
            GameController.Instance.IsInSchoolArea = true;
            GameController.Instance.WarningText.transform.parent.gameObject.SetActive(true);
            GameController.Instance.WarningText.gameObject.SetActive(true);
            GameController.Instance.WarningText.text = "Keep your Car Below 10 KM/H in school Area!";
        }
        if (other.gameObject.name == "Destination")
        {
            GameController.Instance.WarningText.gameObject.SetActive(false);
            GameController.Instance.WarningText.transform.parent.gameObject.SetActive(false);
            // IsPark stays true while the car is inside; OnTriggerExit clears it and resets the
            // ParkImage fill.
            GameController.Instance.IsPark = true;
        }
        if (other.gameObject.name == "DeadZone")
        {
            GameController.Instance.GameFailed();
        }
        if (other.gameObject.name == "End")
        {
            IsStart = false;
            // Example: with 3 paths and CurrentPath 2, path 2 is hidden, CurrentPath becomes 3, 3
            // is not less than 3, so IsEnd is set and the destination is shown.
            GameController.Instance.Paths[GameController.Instance.CurrentPath].SetActive(false);
            GameController.Instance.CurrentPath += 1;
            if (GameController.Instance.CurrentPath < GameController.Instance.Paths.Length)
            {
                GameController.Instance.Paths[GameController.Instance.CurrentPath].SetActive(true);
            }
            else
            {
                IsEnd = true;
                GameController.Instance.Destination.SetActive(true);
            }
           
        }
        // Entering the current path's lane volume starts that path: child index 5 of the path
        // object is taken as its End marker and shown, so each path needs at least six children.
        if (other.gameObject.name == "Detector" && !IsStart && !IsEnd)
        {
            GameController.Instance.End = GameController.Instance.Paths[GameController.Instance.CurrentPath].transform.GetChild(5).gameObject;
            GameController.Instance.End.SetActive(true);
            IsStart = true;
            GameController.Instance.WarningText.transform.parent.gameObject.SetActive(false);
            GameController.Instance.WarningText.gameObject.SetActive(false);
        }
    }
    void OnTriggerStay(Collider other)
    {
        // Repeats the enter actions on every physics step, so the school-area warning and the
        // parking flag come back if other code clears them.
        if (other.gameObject.name == "SchoolArea")
        {
            GameController.Instance.Islimit = true;
            GameController.Instance.IsInSchoolArea = true;
            GameController.Instance.WarningText.transform.parent.gameObject.SetActive(true);
            GameController.Instance.WarningText.gameObject.SetActive(true);
            GameController.Instance.WarningText.text = "Keep your Car Below 10 KM/H in school Area!";
        }
        if (other.gameObject.name == "Destination")
        {
            GameController.Instance.WarningText.transform.parent.gameObject.SetActive(false);
            GameController.Instance.WarningText.gameObject.SetActive(false);
            GameController.Instance.IsPark = true;

        }
        // While the car stays in lane on a started path, End stays shown and the warning stays
        // hidden.
        if (other.gameObject.name == "Detector" && IsStart && !IsEnd)
        {

            GameController.Instance.End = GameController.Instance.Paths[GameController.Instance.CurrentPath].transform.GetChild(5).gameObject;
            GameController.Instance.End.SetActive(true);
            GameController.Instance.WarningText.transform.parent.gameObject.SetActive(false);
            GameController.Instance.WarningText.gameObject.SetActive(false);
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.name == "Destination")
        {
            GameController.Instance.IsPark = false;
            GameController.Instance.ParkImage.fillAmount = 0;
        }
        // Leaving the lane after a path has started shows a warning that stays up until the car
        // re-enters the lane.
        if (other.gameObject.name == "Detector" && IsStart && !IsEnd)
        {
            GameController.Instance.WarningText.transform.parent.gameObject.SetActive(true);
            GameController.Instance.WarningText.text = "Please Get Back To Your Lane";
            GameController.Instance.WarningText.gameObject.SetActive(true);
        }
        if (other.gameObject.name == "SchoolArea" && GameController.Instance.IsInSchoolArea == true)
        {
            GameController.Instance.Islimit = false;
        }
    }

    /// <summary>
    /// Any contact with a non-trigger collider ends the game, whatever was hit.
    /// </summary>
    void OnCollisionEnter(Collision other)
    {
        GameController.Instance.GameFailed();
    }
}
