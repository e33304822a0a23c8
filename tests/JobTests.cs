/*
 * Plays scripted command lines through Level.Run against the example level and checks the one-line
 * report that `show` returns, along with the captured console output and PlayerPrefs. xUnit builds
 * a new JobTests for each test, and its constructor redirects the console and reopens scene 1, so
 * each test starts from a freshly built level. PlayerPrefs is a static dictionary that is never
 * cleared, so saved values carry over between tests, which is why the parking test compares
 * against the coin total it read at the start. Trailing spaces in expected substrings pin where a
 * list ends.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is global, as in Unity, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// The Detector and End of Path0, then of Path1; the slice [2..] is used once Path0's pair has
    /// already been entered.
    /// </summary>
    private static readonly string[] ToDestination = { "enter Detector", "enter End", "enter Detector", "enter End" };

    /// <summary>
    /// Receives everything printed, including the "sound:" and "ad:" lines written by the stubs.
    /// </summary>
    private readonly StringWriter printed = new StringWriter();

    public JobTests()
    {
        Console.SetOut(printed);
        Level.Open();
    }

    // Plays the lines on the open level, then returns what show prints.
    private static string Show(params string[] lines)
    {
        foreach (string line in lines)
        {
            Level.Run(line);
        }
        return Level.Run("show");
    }

    [Fact]
    public void LevelOpensFrozenBehindTaskPanel()
    {
        Assert.Contains("time=0 audio=paused", Show());
        // The trailing space pins the list to exactly Task and Path0.
        Assert.Contains("shown=Task,Path0 ", Show());
        string running = Show("press GameController CancleTask");
        Assert.Contains("time=1 audio=on", running);
        Assert.Contains("shown=Control0,Path0 ", running);
    }

    [Fact]
    public void SpeedometerShowsWholeKmhWhenReversing()
    {
        // Driving at -59.9 is expected to show 59, with the sign dropped and the fraction cut off
        // rather than rounded to 60.
        Assert.Contains("speed=59 km/h cash=0 ", Show("drive -59.9 0 0", "wait 0.02"));
    }

    [Fact]
    public void CoinsGoAwayAndAddCashOnlyByName()
    {
        Show("press GameController CancleTask", "enter Piece", "enter Coin", "enter Coin", "enter Coin");
        // Three coins at 10 each give 30, and a fourth lookup fails because no active object named
        // Coin is left.
        Assert.Equal("no active object named Coin", Level.Run("enter Coin"));
        Assert.Equal(30, GameController.Instance.Currentcash);
    }

    [Fact]
    public void PathsLeadToDestination()
    {
        Assert.Contains("shown=Control0,Path0,End ", Show("press GameController CancleTask", "enter Detector"));
        Assert.Contains("path=1 ", Show("enter End"));
        Assert.Contains("shown=Control0,Path1 ", Show());
        // Path1's Detector and End are expected to bring up the Destination in place of the paths.
        Assert.Contains("shown=Control0,Destination ", Show(ToDestination[2..]));
    }

    [Fact]
    public void SchoolAreaSpeedLimitFailsLevel()
    {
        Assert.Contains("warning=Keep your Car Below 10 KM/H in school Area!", Show("press GameController CancleTask", "enter SchoolArea"));
        // A speed of 11 is above MaxLimit 10 and is expected to freeze the game.
        Assert.Contains("time=0 audio=paused", Show("drive 11 0 0", "wait 0.02"));
        Assert.Contains("shown=LevelFailedUI,", Show());
    }

    [Fact]
    public void ParkingCompletesLevelAndSavesCash()
    {
        int saved = PlayerPrefs.GetInt("UserCoins");
        Show("press GameController CancleTask", "enter Coin");
        // One second parked is expected to half-fill the gauge, and 1.1 seconds more to complete
        // the level.
        Assert.Contains("park=0.50 ", Show([.. ToDestination, "enter Destination", "wait 1"]));
        Assert.Contains("shown=LevelCompleteUI ", Show("wait 1.1"));
        // The one coin collected earlier is worth 10, which is expected to be added to the saved
        // coins.
        Assert.Equal(saved + 10, PlayerPrefs.GetInt("UserCoins"));
    }

    [Fact]
    public void FuelDrainsAndEmptyTankFails()
    {
        // With FuelSpeed 2 from a full 100, one second of throttle leaves 98, and the tank would
        // be empty after 50 seconds.
        Assert.Contains("fuel=98 ", Show("press GameController CancleTask", "drive 0 1 0", "wait 1"));
        // After 49.9 seconds in all the level is still running, and the 0.2 seconds that follow
        // cross the 50-second mark.
        Assert.DoesNotContain("LevelFailedUI", Show("wait 48.9"));
        Assert.Contains("shown=LevelFailedUI,", Show("wait 0.2"));
    }

    [Fact]
    public void CollisionFailsLevel()
    {
        string failed = Show("press GameController CancleTask", "hit Traffic");
        Assert.Contains("time=0 audio=paused", failed);
        Assert.Contains("shown=LevelFailedUI,Path0 ", failed);
    }

    [Fact]
    public void PauseAndResume()
    {
        Show("press GameController CancleTask");
        Assert.Contains("time=0 audio=paused", Show("press GameController GamePaused"));
        Assert.Contains("shown=PauseUI,Path0 ", Show());
        Assert.Contains("shown=Control0,Path0 ", Show("press GameController Resume"));
        Assert.Contains("time=1 audio=on", Show());
    }

    [Fact]
    public void RestartNextAndHomeLoadScenes()
    {
        GameController old = GameController.Instance;
        Assert.Contains("scene=1 time=1 audio=on", Show("press GameController Restart"));
        Assert.NotSame(old, GameController.Instance);
        // Restart loads the scene without running a frame, so the wait lets the new level's Start
        // run before the next press.
        Assert.Contains("scene=2 time=1 audio=on", Show("wait 0.02", "press GameController Next"));
        Assert.Contains("scene=mainmenu time=1 audio=on", Show("wait 0.02", "press GameController Home"));
    }

    [Fact]
    public void DashboardShowsOnlyOnFixedCamera()
    {
        // The dashboard is expected to follow the camera only after a frame has run.
        Assert.Contains("dashboard=on", Show("press GameController ChangeCamera", "wait 0.02"));
        Assert.Contains("dashboard=off", Show("press GameController ChangeCamera", "wait 0.02"));
    }

    [Fact]
    public void EmergencyLightsToggleTogether()
    {
        Assert.Contains("lights=on", Show("press GameController EmergencyLights"));
        Assert.Contains("lights=off", Show("press GameController EmergencyLights"));
    }

    [Fact]
    public void BrakeLightFollowsBrakeInput()
    {
        Assert.Contains("brake=on", Show("drive 0 0 0.5", "wait 0.02"));
        Assert.Contains("brake=off", Show("drive 0 0 0", "wait 0.02"));
    }

    [Fact]
    public void GameButtonsPauseResumeNextAndMenu()
    {
        Show("press GameController CancleTask");
        Assert.Contains("time=0 audio=paused", Show("press GameButtons Pause"));
        Assert.Contains("ButtonsPauseUI", Show());
        Assert.DoesNotContain("ButtonsPauseUI", Show("press GameButtons Resume"));
        // The fourth word reaches Next as the string "3", which loads scene 3 and is expected to
        // record level 2.
        Assert.Contains("scene=3 time=1 audio=on", Show("press GameButtons Next 3"));
        Assert.Contains("level=2 ", Show());
        Assert.Contains("scene=MainMenu", Show("press GameButtons Menu"));
        Assert.Contains("scene=MainMenu", Show("press GameButtons Restart"));
        Assert.Contains("ad: interstitial", printed.ToString());
    }

    [Fact]
    public void CiviliansBecomeRagdollsAndTrafficHonks()
    {
        Vector3 spot = GameObject.Find("Woman").transform.position;
        Show("press GameController CancleTask", "hit Woman");
        GameObject ragdoll = GameObject.Find("WomanRagdoll");
        // The ragdoll is expected to appear where the civilian stood.
        Assert.Equal(spot, ragdoll.transform.position);
        Assert.Null(GameObject.Find("Woman"));
        // A second civilian hit within the five seconds leaves the woman's delayed calls on her ragdoll.
        Show("press GameController Resume", "wait 0.5", "hit Father", "press GameController Resume", "wait 0.5");
        // About one second after the woman was hit, her ragdoll's collider is expected to be off.
        Assert.False(ragdoll.GetComponent<BoxCollider>().enabled);
        Assert.Contains("WomanRagdoll", Show());
        // Five seconds after her hit, the woman's ragdoll is gone, while the father's, hit half a
        // second later, remains for 0.5 seconds more.
        string later = Show("wait 4");
        Assert.DoesNotContain("WomanRagdoll", later);
        Assert.Contains("FatherRagdoll", later);
        Assert.DoesNotContain("FatherRagdoll", Show("wait 0.5"));
        Show("hit Traffic");
        Assert.Contains("sound: Horn", printed.ToString());
    }

    [Fact]
    public void DeadZoneShowsPassengerFailedPanel()
    {
        string failed = Show("press GameController CancleTask", "enter DeadZone");
        Assert.Contains("time=0 audio=paused", failed);
        Assert.Contains("PassengerFailedUI", failed);
        Assert.Contains("ad: interstitial", printed.ToString());
    }

    [Fact]
    public void ChangeControlsSwapsSteeringAndButtons()
    {
        Assert.Contains("steering=off sprite=SteeringWheel ", Show("press Car ChangeControls"));
        Assert.Contains("steering=on sprite=Buttons ", Show("press Car ChangeControls"));
    }

    [Fact]
    public void SpeedLimitFailsOnceNeverReversingAndLiftsOnExit()
    {
        // Reversing at 30 in the school area does not fail, driving forward at 30 does, and after
        // Resume the same speed does not fail a second time.
        Assert.Contains("time=1 ", Show("press GameController CancleTask", "enter SchoolArea", "drive -30 0 0", "wait 0.1"));
        Assert.Contains("time=0 ", Show("drive 30 0 0", "wait 0.02"));
        Assert.Contains("time=1 ", Show("press GameController Resume", "wait 0.1"));
        Level.Open();
        // Leaving the school area before speeding lifts the limit.
        Assert.Contains("time=1 ", Show("press GameController CancleTask", "enter SchoolArea", "exit SchoolArea", "drive 30 0 0", "wait 0.1"));
    }

    [Fact]
    public void LaneWarningsFollowCarDetectorRules()
    {
        // Driving for 15 seconds without reaching a Detector is expected to raise the path
        // warning.
        Assert.Contains("warning=Please Follow Your Path", Show("press GameController CancleTask", "wait 15"));
        Assert.Contains("warning=-", Show("enter Detector", "wait 15"));
        Assert.Contains("warning=Please Get Back To Your Lane", Show("exit Detector"));
        Assert.Contains("warning=-", Show("stay Detector"));
        // With the remaining triggers entered and the destination not reached, 15 seconds are
        // expected to bring the destination warning.
        Assert.Contains("warning=FInd Your Destination To Finish", Show([.. ToDestination[1..], "wait 15"]));
    }

    [Fact]
    public void LeavingDestinationResetsGauge()
    {
        Show(["press GameController CancleTask", .. ToDestination, "enter Destination", "wait 1"]);
        // Leaving the destination is expected to empty the park gauge.
        Assert.Contains("park=0.00 ", Show("exit Destination", "wait 1"));
    }

    [Fact]
    public void NegativeThrottleBurnsFuel()
    {
        // A negative throttle is expected to burn fuel at the same rate as a positive one.
        Assert.Contains("fuel=98 ", Show("press GameController CancleTask", "drive 0 -1 0", "wait 1"));
    }

    [Fact]
    public void NextOutsideTwoToFiveKeepsLevel()
    {
        Show("press GameButtons Next 4");
        // Next 4 records level 3, and Next 6 still loads scene 6 but leaves the recorded level at
        // 3.
        Assert.Contains("scene=6 ", Show("press GameButtons Next 6"));
        Assert.Contains("level=3 ", Show());
    }
}
