// The example plays the host's part: it builds the level as the editor's scene would, runs the
// frame loop, and turns lines typed on standard input into what the player and the physics do.
using System;
using System.Globalization;
using System.Linq;
using EVP;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Level keeps no state of its own; every object it finds or makes lives in Engine's static object
/// list, so each command line acts on whatever scene is currently loaded.
/// </summary>
public static class Level
{
    /// <summary>
    /// Seconds per simulated frame: "wait 1" runs 50 frames and "wait 0.1" runs 5.
    /// </summary>
    private const float FrameTime = 0.02f;

    /// <summary>
    /// The objects whose activity `show` reports; they are listed in this order, and only those
    /// that GameObject.Find can reach (active, with active parents) appear.
    /// </summary>
    private static readonly string[] ShownNames = { "Task", "LevelCompleteUI", "LevelFailedUI", "PauseUI", "ButtonsPauseUI", "PassengerFailedUI", "Control0", "Control1", "Path0", "Path1", "End", "Destination", "WomanRagdoll", "FatherRagdoll", "SalesmanRagdoll" };

    public static void Main()
    {
        // Open must come before the first line, because Run looks up "Car" in the loaded scene.
        Open();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // A null result means there is nothing to print, so blank lines, '#' lines and
            // successful commands give no output.
            string output = Run(line);
            if (output != null)
            {
                Console.WriteLine(output);
            }
        }
    }

    // Opens scene "1" and runs its first frame, as when a level opens.
    public static void Open()
    {
        // BuildScene has to be set before LoadScene, which hands the scene name straight to it;
        // every later scene load, such as a restart or next level, goes through the same Build.
        Engine.BuildScene = Build;
        SceneManager.LoadScene("1");
        // Start runs only inside a frame, so this first frame is what starts the freshly built
        // behaviours.
        Engine.Frame(FrameTime);
    }

    public static string Run(string line)
    {
        // Each command needs its arguments, and a missing one throws IndexOutOfRangeException; for
        // example, "drive 5" fails on words[2].
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return null;
        }
        // The car is looked up for every line because a scene load replaces all objects, and an
        // old reference would point at a removed car.
        GameObject car = GameObject.Find("Car");
        switch (words[0])
        {
            case "wait":
                // Rounding to the nearest frame makes "wait 1.1" run 55 frames even if the float
                // quotient lands just below 55, while a zero or negative time runs none.
                for (int frame = (int)Math.Round(Number(words[1]) / FrameTime); frame > 0; frame--)
                {
                    Engine.Frame(FrameTime);
                }
                return null;
            // The three numbers are speed, throttle and brake, written directly into the vehicle's
            // fields for the behaviours to read on the next frame.
            case "drive":
                VehicleController vehicle = car.GetComponent<VehicleController>();
                vehicle.speed = Number(words[1]);
                vehicle.throttleInput = Number(words[2]);
                vehicle.brakeInput = Number(words[3]);
                return null;
            case "show":
                return Show(car);
            case "enter":
            case "stay":
            case "exit":
            case "hit":
            case "press":
                // These five commands fall through to a shared lookup of the object named in the
                // second word.
                break;
            default:
                return "no command " + words[0];
        }
        GameObject target = GameObject.Find(words[1]);
        if (target == null)
        {
            return "no active object named " + words[1];
        }
        if (words[0] == "press")
        {
            // An optional fourth word is passed as a string; for example, "press GameButtons Next
            // 3" calls Next with "3", and a method without a parameter ignores it.
            target.SendMessage(words[2], words.Length > 3 ? words[3] : null);
        }
        else if (words[0] == "hit")
        {
            // The car, not the target, receives the collision, with the target as the thing it
            // hit.
            car.SendMessage("OnCollisionEnter", new Collision(target));
        }
        else
        {
            string message = words[0] == "enter" ? "OnTriggerEnter" : words[0] == "stay" ? "OnTriggerStay" : "OnTriggerExit";
            // A target without a collider is given a BoxCollider, which it keeps for later lines.
            car.SendMessage(message, target.GetComponent<Collider>() ?? target.AddComponent<BoxCollider>());
        }
        return null;
    }

    private static float Number(string word)
    {
        // InvariantCulture makes "0.5" parse the same under any locale; text that is not a number
        // throws FormatException.
        return float.Parse(word, CultureInfo.InvariantCulture);
    }

    private static string OnOff(bool on)
    {
        return on ? "on" : "off";
    }

    /// <summary>
    /// Builds one space-separated line of key=value pairs, with keys always in the same order so
    /// that substrings such as "time=0 audio=paused" can be matched.
    /// </summary>
    private static string Show(GameObject car)
    {
        GameController game = GameController.Instance;
        // A null sprite is printed as "-".
        Sprite sprite = car.GetComponent<KillCivilians>().ControlImage.overrideSprite;
        return string.Join(" ",
            "scene=" + SceneManager.GetActiveScene().name,
            "time=" + Time.timeScale.ToString(CultureInfo.InvariantCulture),
            "audio=" + (AudioListener.pause ? "paused" : "on"),
            "speed=" + game.SpeedText.text?.Replace("\n", ""),
            "cash=" + game.CashText.text,
            "fuel=" + game.FuelSlider.value.ToString("0", CultureInfo.InvariantCulture),
            "park=" + game.ParkImage.fillAmount.ToString("0.00", CultureInfo.InvariantCulture),
            "path=" + game.CurrentPath,
            "brake=" + OnOff(car.transform.GetChild(0).GetComponent<Renderer>().enabled),
            "lights=" + OnOff(game.Blink1.activeSelf && game.Blink2.activeSelf),
            "dashboard=" + OnOff(game.DashBoardLeft.activeSelf || game.DashboardRight.activeSelf),
            "steering=" + OnOff(car.GetComponent<RCCCarControllerV2>().steeringWheelControl),
            "sprite=" + (sprite == null ? "-" : sprite.name),
            "level=" + PlayerPrefs.GetInt("level"),
            "coins=" + PlayerPrefs.GetInt("UserCoins"),
            "shown=" + string.Join(",", ShownNames.Where(name => GameObject.Find(name) != null)),
            "warning=" + (game.WarningText.gameObject.activeInHierarchy ? game.WarningText.text : "-"));
    }

    private static GameObject Make(string name, bool active = true, GameObject parent = null, string tag = "Untagged")
    {
        GameObject gameObject = new GameObject(name) { tag = tag };
        // Activity is set before parenting, so an object made under an inactive parent is
        // unreachable by Find even when it is active itself.
        gameObject.SetActive(active);
        gameObject.transform.parent = parent?.transform;
        return gameObject;
    }

    /// <summary>
    /// Makes the civilian at (x, 0, 20) and hands back its ragdoll, which starts inactive and is
    /// named with a "Ragdoll" suffix.
    /// </summary>
    private static void Civilian(string name, string tag, float x, out GameObject ragdoll)
    {
        ragdoll = Make(name + "Ragdoll", false);
        Make(name, true, null, tag).transform.position = new Vector3(x, 0, 20);
    }

    private static GameObject Path(string name, bool active)
    {
        GameObject path = Make(name, active);
        for (int i = 0; i < 6; i++)
        {
            // Of the six children, the first is Detector, the next four are Piece and the last is
            // End, and End alone starts inactive.
            Make(i == 0 ? "Detector" : i == 5 ? "End" : "Piece", i != 5, path);
        }
        return path;
    }

    // The level as its scene holds it, each field filled in as the editor would.
    public static void Build(string scene)
    {
        GameObject car = Make("Car");
        VehicleController vehicle = car.AddComponent<VehicleController>();
        car.AddComponent<CarDetector>();
        car.AddComponent<RCCCarControllerV2>().steeringWheelControl = true;
        // This must remain the car's first child, because Show reads the brake light through
        // GetChild(0).
        GameObject brakeLight = Make("BrakeLight", true, car);
        brakeLight.AddComponent<Renderer>();
        brakeLight.AddComponent<CarBrakes>();

        KillCivilians kill = car.AddComponent<KillCivilians>();
        Civilian("Woman", "CivilianWoman", -5, out kill.WomenCivilianRagDoll);
        // Of the three ragdolls, only the woman's gets a collider.
        kill.WomenCivilianRagDoll.AddComponent<BoxCollider>();
        Civilian("Father", "CivilianFather", 0, out kill.FatherCivilianRagDoll);
        Civilian("Salesman", "CivilianSalesman", 5, out kill.SalesManRagDoll);
        kill.SteeringWheel = new Sprite { name = "SteeringWheel" };
        kill.ButtonsTexture = new Sprite { name = "Buttons" };
        kill.HornSound = new AudioClip { name = "Horn" };
        kill.ControlImage = Make("ControlImage").AddComponent<Image>();
        Make("Traffic", true, null, "Traffic").AddComponent<AudioSource>();

        GameController game = Make("GameController").AddComponent<GameController>();
        game.MaxLimit = 10;
        game.FuelSpeed = 2;
        game.NextLevel = "2";
        game.FuelSlider = Make("FuelSlider").AddComponent<Slider>();
        game.FuelSlider.maxValue = 100;
        game.FuelSlider.value = 100;
        game.Controls = new[] { Make("Control0", false), Make("Control1", false) };
        game.DashBoardLeft = Make("DashBoardLeft", false);
        game.DashboardRight = Make("DashboardRight", false);
        game.Blink1 = Make("Blink1", false);
        game.Blink2 = Make("Blink2", false);
        game.Task = Make("Task", false);
        game.LevelCompleteUI = Make("LevelCompleteUI", false);
        game.LevelFailedUI = Make("LevelFailedUI", false);
        game.PauseUI = Make("PauseUI", false);
        // WarningText sits under an inactive WarningPanel, so showing a warning needs both to be
        // activated.
        game.WarningText = Make("WarningText", false, Make("WarningPanel", false)).AddComponent<Text>();
        game.SpeedText = Make("SpeedText").AddComponent<Text>();
        game.CashText = Make("CashText").AddComponent<Text>();
        game.ParkImage = Make("ParkImage").AddComponent<Image>();
        game.ParkImage.fillAmount = 0;
        game.CarController = vehicle;
        game.DashBoardCam = Make("Camera").AddComponent<VehicleCameraController>();
        game.Paths = new[] { Path("Path0", true), Path("Path1", false) };
        game.Destination = Make("Destination", false);
        Make("SchoolArea");
        Make("DeadZone");
        // The three coins share one name, so each lookup finds the first coin still active.
        for (int i = 0; i < 3; i++)
        {
            Make("Coin");
        }

        Make("GameButtons").AddComponent<GameButtons>().PauseUI = Make("ButtonsPauseUI", false);
        Make("passenger_stop_manage").AddComponent<passenger_stop_manage>().levelFailedGUI = Make("PassengerFailedUI", false);
    }
}
