/*
 * Runs one driving level: the level starts frozen with the task panel showing. Each frame it then
 * shows speed and cash, fails the level when a speed limit is broken or the fuel runs out, and
 * completes it once the parking gauge fills. Other objects reach this controller through the
 * static Instance. GameComplete, GameFailed and GamePaused each set timeScale to 0, pause audio
 * and hide the active control set. Resume, CancleTask and the three scene loaders set timeScale
 * back to 1 and unpause audio.
 */
using EVP;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Audio;

public class GameController : MonoBehaviour
{
    #region Singleton
    private GameController _instance { get; set; }

    #endregion

    #region Instance
    public static GameController Instance;

    #endregion

    public Text CashText;
    public Text SchoolArea;
    public int Currentcash = 0;
    public string NextLevel;
    public Image ParkImage;
    public bool IsPark;
    public GameObject Destination;
    public GameObject LevelCompleteUI;
    public GameObject LevelFailedUI;
    public GameObject PauseUI;
    public Slider FuelSlider;
    public VehicleController CarController;
    public GameObject[] Paths;
    public int CurrentPath;
    public GameObject End;
    public GameObject[] Controls;
    public int ActiveControl;
    public VehicleCameraController DashBoardCam;
    public GameObject Dashbboard;
    public Text SpeedText;
    private bool IsFuelEnd;
    public float FuelSpeed;
    public Text WarningText;
    public int CarSpeed;
    public bool Islimit;
    public int MaxLimit;
    public GameObject Task;
    public GameObject DashBoardLeft;
    public GameObject DashboardRight;
    public GameObject Blink1;
    public GameObject Blink2;

    public bool IsInSchoolArea = false;

    #region Unity Method
    private void Awake()
    {
        // Set in Awake so other components can reach this controller from their own Start or
        // later; a second instance in the scene replaces the first.
        Instance = this;
    }

    private void Start()
    {
        // The level begins frozen and silent, and play starts only when CancleTask hides the task
        // panel.
        Time.timeScale = 0;
        AudioListener.pause = true;

        PlayerPrefs.SetInt("Controls", 0);
        // The stored value is written as 0 just before it is read, so ActiveControl is 0 here and
        // the right-hand dashboard is chosen.
        ActiveControl = PlayerPrefs.GetInt("Controls");

        if (ActiveControl == 0)
        {
            Dashbboard = DashboardRight;
        }
        else
        {
            Dashbboard = DashBoardLeft;
        }

        // All control sets start hidden; CancleTask later shows the one at ActiveControl, which
        // must be a valid index into Controls.
        for (int i = 0; i < Controls.Length; i++)
        {
            Controls[i].SetActive(false);
        }

        Task.SetActive(true);

        CurrentPath = 0;

        IsPark = false;
    }

    void Update()
    {
        //Speed of the car 
        CarSpeed = (int)CarController.speed;
        // Abs shows reverse speed as positive, so -12 displays as 12 km/h; CarSpeed keeps the sign
        // for the limit check.
        SpeedText.text = System.Math.Abs(CarSpeed) + "\n km/h";
        CashText.text = Currentcash.ToString();

        // While a limit is active, any speed above MaxLimit fails the level once; clearing Islimit
        // stops GameFailed from running again on later frames.
        if (Islimit)
        {
            if (CarSpeed > MaxLimit)
            {
                GameFailed();
                Islimit = false;
            }
        }

        //Checking if dash board camera is active
        if (DashBoardCam.IsFixed)
        {
            // The dashboard overlay is visible only while the dashboard camera reports IsFixed.
            Dashbboard.SetActive(true);
        }
        else
        {
            Dashbboard.SetActive(false);
        }

        //Checking if car is parked before ending the level 
        if (IsPark)
        {
            // The fill rises by 0.5 per second, so 2 seconds of parking take it from 0 to 1, which
            // is the value IsParking waits for.
            ParkImage.fillAmount += 0.5f * Time.deltaTime;

            StartCoroutine(IsParking());
        }

        //calculating the FUel usage
        if (CarController.throttleInput != 0 && IsFuelEnd == false)
        {
            // Fuel drains only while throttle is pressed; with FuelSpeed 5, each second of
            // throttle removes 5 slider units.
            FuelSlider.value -= FuelSpeed * Time.deltaTime;

            StartCoroutine(Fuel());
        }
    }
    #endregion

    #region Coroutines
    private IEnumerator Fuel()
    {
        // Waits for the slider to reach exactly 0, then marks the fuel as ended so Update stops
        // draining it, and fails the level.
        yield return new WaitUntil(() => FuelSlider.value == 0);

        IsFuelEnd = true;

        GameFailed();
    }

    private IEnumerator IsParking()
    {
        yield return new WaitUntil(() => ParkImage.fillAmount == 1);

        // Resets and hides the gauge and hides the destination before the completion screen opens.
        IsPark = false;

        ParkImage.enabled = false;

        ParkImage.fillAmount = 0;

        Destination.SetActive(false);

        GameComplete();
    }
    #endregion

    #region Public Methods
    //Ending the level complete process
    public void GameComplete()
    {
        // Adds this level's cash to the saved total; 300 saved plus 50 earned stores 350.
        int cash = PlayerPrefs.GetInt("UserCoins");

        PlayerPrefs.SetInt("UserCoins", Currentcash + cash);

        Time.timeScale = 0;

        AudioListener.pause = true;

        Controls[ActiveControl].SetActive(false);

        LevelCompleteUI.SetActive(true);
    }

    //Ending the level Failed process
    public void GameFailed()
    {
        Time.timeScale = 0;

        AudioListener.pause = true;

        Controls[ActiveControl].SetActive(false);

        LevelFailedUI.SetActive(true);
    }

    //pausing the game
    public void GamePaused()
    {
        Time.timeScale = 0;

        AudioListener.pause = true;

        Controls[ActiveControl].SetActive(false);

        PauseUI.SetActive(true);
    }

    //Closing the pause Ui and resuming the game play
    public void Resume()
    {
        Time.timeScale = 1;

        AudioListener.pause = false;

        Controls[ActiveControl].SetActive(true);

        PauseUI.SetActive(false);
    }

    //Restarting the level
    public void Restart()
    {
        Time.timeScale = 1;

        AudioListener.pause = false;

        // Reloading the active scene by name restarts the level from a fresh Start.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

    //Loting the next level
    public void Next()
    {
        Time.timeScale = 1;

        AudioListener.pause = false;

        SceneManager.LoadScene(NextLevel);
    }

    //Going to the main menu
    public void Home()
    {
        Time.timeScale = 1;

        AudioListener.pause = false;

        SceneManager.LoadScene("mainmenu");
    }

    //Changing the camera
    public void ChangeCamera()
    {
        DashBoardCam.ChangeCamera();
    }

    //Remove the task panel  in the begining of every level
    public void CancleTask()
    {
        Time.timeScale = 1;

        AudioListener.pause = false;

        Task.SetActive(false);

        Controls[ActiveControl].SetActive(true);
    }

    //Emergency lights during  Emergency tasks 
    public void EmergencyLights()
    {

        // Toggles both lights together: if either is on, both go off, and otherwise both come on.
        if (Blink1.activeInHierarchy || Blink2.activeInHierarchy)
        {
            Blink1.SetActive(false);

            Blink2.SetActive(false);
        }
        else
        {
            Blink1.SetActive(true);

            Blink2.SetActive(true);
        }
    }
    #endregion
}
