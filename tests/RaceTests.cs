/*
 * Plays full races. Each test clears saved state, optionally seeds it, and walks through the menu
 * and showroom via Play.Race or Resume. It then advances time, fires trigger and move commands,
 * and checks scene objects, PlayerPrefs and the captured log. Car finds the active player car from
 * the saved car index. A test that never picks a car gets 0, the PlayerPrefs.GetInt default for a
 * missing key. Waits usually come in pairs: one lands just before a delayed effect and one just
 * after.
 */
using System.Linq;
using System.Text.RegularExpressions;
using EpicToonFX;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class RaceTests
{
    static Transform Car => GamePlay.instance.PlayerCars[PlayerPrefs.GetInt("car")].transform;

    /// <summary>
    /// The checkpoint is seeded before the menu opens, so the race loads already resumed.
    /// </summary>
    static GamePlay Resume(int checkpoint)
    {
        New(false, () => PlayerPrefs.SetInt("checkpoint", checkpoint));
        return Race();
    }

    /// <summary>
    /// Cash trace: buying car 1 costs 400 (1000 → 600), wheels 2 cost 150 and plates 1 cost 50,
    /// leaving the "400 $" checked below. The last two selections are previews that are never
    /// saved.
    /// </summary>
    [Fact]
    public void RaceOpensWithTheChosenCarColourPartsCashAndClock()
    {
        New(false, () =>
        {
            PlayerPrefs.SetInt("cash", 1000);
            PlayerPrefs.SetInt("min", 1);
            PlayerPrefs.SetInt("sec", 5);
        });
        Showroom();
        Do("click SHowRoomCarsNextButton", "click BuyCar", "click PlatesF", "click SelectColor 1", "click SelectWheels 2", "click BuyWheelBtn", "click ThisSWheel",
            "click SelectPlates 1", "click BuyPlateBtn", "click ThisPlate", "click SelectWheels 3", "click SelectPlates 1");
        string log = Do("click NextButton", "wait 0.1");
        GamePlay p = GamePlay.instance;
        Assert.Equal(new[] { p.PlayerCars[1] }, Shown(p.PlayerCars));
        Assert.Equal(new Color(0, 0.4f, 1), p.Body[1].GetComponent<Renderer>().material.GetColor("Color_383CF04C"));
        // The saved plate variant 1 is shown under the car's plate holder (child 1).
        Assert.True(Car.GetChild(1).GetChild(1).gameObject.activeSelf);
        // All four wheel holders under child 0 show only the saved variant 2, not the previewed 3.
        Assert.All(Enumerable.Range(0, 4), k => Assert.Equal(new[] { false, false, true, false }, Enumerable.Range(0, 4).Select(j => Car.GetChild(0).GetChild(k).GetChild(j).gameObject.activeSelf)));
        Assert.Equal("400 $", p.Cash.text);
        Assert.Equal("1 M  5 sec", p.timerText.text);
        Assert.Contains("Analytics: screen \"GamePlay\"\nAd: AdMob banner top left", log);
        // The race camera is still off just after entering the race and is on 0.04 s later.
        Assert.False(p.RCCCAM.activeSelf);
        Do("wait 0.04");
        Assert.True(p.RCCCAM.activeSelf);
    }

    /// <summary>
    /// Without a CarCheckColor0 flag, the saved colour goes to the material's main colour and the
    /// named shader property is never written.
    /// </summary>
    [Fact]
    public void AnUnpaintedCarTakesItsSavedColourOnTheMaterial()
    {
        New(false, () => PlayerPrefsX.SetColor("color0", new Color(1, 0, 0)));
        Material body = Race().Body[0].GetComponent<Renderer>().material;
        Assert.Equal(new Color(1, 0, 0), body.color);
        Assert.False(body.values.ContainsKey("Color_383CF04C"));
    }

    /// <summary>
    /// Countdown child 0 shows first, and child 1 replaces it by 1.6 s. By 6.1 s the countdown is
    /// gone, and the start effects and controls are on.
    /// </summary>
    [Fact]
    public void AFreshStartCountsDownThenStarts()
    {
        New();
        GamePlay p = Race();
        Assert.True(p.GetReady.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(p.RetryBtn.activeSelf && !p.RetryBtn1.activeSelf && !p.Controls.activeSelf);
        Do("wait 1.6");
        Assert.True(p.GetReady.transform.GetChild(1).gameObject.activeSelf && !p.GetReady.transform.GetChild(0).gameObject.activeSelf);
        Do("wait 4.5");
        Assert.False(p.GetReady.activeSelf);
        Assert.True(p.StartPartcals.activeSelf && p.Controls.activeSelf);
    }

    /// <summary>
    /// A resume places the car at checkpoint 3's first child and skips the countdown, showing the
    /// respawn panel and the second retry button instead.
    /// </summary>
    [Fact]
    public void AResumeStartsAtTheSavedCheckpoint()
    {
        GamePlay p = Resume(3);
        Near(CarConditioner.instance.CheckPoints[3].transform.GetChild(0).position, Car.position);
        Assert.True(p.RewpanAtText.transform.parent.gameObject.activeSelf && p.RetryBtn1.activeSelf && p.Controls.activeSelf);
        Assert.False(p.GetReady.activeSelf || p.RetryBtn.activeSelf);
        Assert.Equal("3 / 10  Check Points", p.CheckPointNbrText.text);
    }

    /// <summary>
    /// After 2.5 s the clock reads 2 sec, so fractions are dropped from the display.
    /// </summary>
    [Fact]
    public void TheClockCountsAndRollsMinutes()
    {
        New();
        GamePlay p = Race();
        Do("wait 2.5");
        Assert.Equal("0 M  2 sec", p.timerText.text);
        // Pushing the seconds to 59.99 makes the next 0.02 s roll into minute 1, with seconds
        // reset to exactly 0 rather than to the leftover fraction.
        p.secondsCount = 59.99f;
        Do("wait 0.02");
        Assert.Equal((1f, 0f), (p.minuteCount, p.secondsCount));
    }

    /// <summary>
    /// With no cash seeded, play starts at 500. A checkpoint adds 12, reaching 512 within 0.1 s. It
    /// also fills NOS to 1, shows the next checkpoint and hides child 1 of the one passed, and
    /// saves checkpoint 1 with the clock's 3 seconds.
    /// </summary>
    [Fact]
    public void ACheckpointAdvancesRewardsAndSaves()
    {
        New();
        GamePlay p = Race();
        Do("wait 3", "enter checkpoint");
        CarConditioner c = CarConditioner.instance;
        Assert.True(c.CheckPoints[1].activeSelf);
        Assert.False(c.CheckPoints[0].transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal(("1 / 10  Check Points", 1f), (p.CheckPointNbrText.text, p.NosFillBtn.fillAmount));
        Assert.Equal((1, 3), (PlayerPrefs.GetInt("checkpoint"), PlayerPrefs.GetInt("sec")));
        Assert.True(p.RCCCAM.transform.GetChild(1).gameObject.activeSelf);
        Do("wait 0.1");
        Assert.Equal(("512", 512), (p.Cash.text, PlayerPrefs.GetInt("cash")));
        Assert.True(p.Coins.All(coin => coin.gameObject.activeSelf));
        // Coins are shown during the count and hidden a second later, with coin 4 back at its
        // stored rest position.
        Do("wait 1");
        Assert.True(p.Coins.All(coin => !coin.gameObject.activeSelf));
        Near(p.CoinsBackPos[4].transform.position, p.Coins[4].transform.position);
        // The race camera's child 1 effect switches off between 1.1 s and 2.1 s after the
        // checkpoint.
        Do("wait 1");
        Assert.False(p.RCCCAM.transform.GetChild(1).gameObject.activeSelf);
    }

    /// <summary>
    /// The displayed cash climbs by 5 while at least 5 remain and then by 1. For the 12 added: 505,
    /// 510, 511, 512, then it holds.
    /// </summary>
    [Fact]
    public void CashCountsUpByFiveThenOne()
    {
        New();
        GamePlay p = Race();
        Do("enter checkpoint");
        string counted = string.Join(" ", Enumerable.Range(0, 5).Select(i => Do("wait 0.02") + p.Cash.text));
        Assert.Equal("505 510 511 512 512", counted);
        // Adding zero leaves the saved total unchanged.
        CarConditioner.instance.AddCash(0);
        Do("wait 0.1");
        Assert.Equal(512, PlayerPrefs.GetInt("cash"));
    }

    /// <summary>
    /// From checkpoint 9, one more completes the game. The panel is still hidden at 1.9 s and shown
    /// by 2.1 s, and CheckPointNbr stays at 9. The completion text uses the clock's 2 seconds, and
    /// time stops while the saved checkpoint, minutes and seconds are reset to 0.
    /// </summary>
    [Fact]
    public void TheLastCheckpointCompletesTheGame()
    {
        New(false, () => PlayerPrefs.SetInt("checkpoint", 9));
        GamePlay p = Race();
        string log = Do("enter checkpoint", "wait 1.9");
        Assert.False(p.GameCompletePanel.activeSelf);
        Assert.Equal(9, CarConditioner.instance.CheckPointNbr);
        log += Do("wait 0.2");
        Assert.True(p.GameCompletePanel.activeSelf);
        Assert.Equal(" You Completed the game in 0 M  2 sec", p.GameCompleteText.text);
        Assert.Equal((0f, 0, 0, 0), (Time.timeScale, PlayerPrefs.GetInt("checkpoint"), PlayerPrefs.GetInt("min"), PlayerPrefs.GetInt("sec")));
        Assert.Contains("Ad: interstitial (level completed)\nAnalytics: screen \"Game Completed\"", log);
    }

    /// <summary>
    /// Each NOS pickup adds 0.5 fill, so three pickups cap at 1. It also enables the boost button,
    /// shows an overlay for under 1.6 s and hides the pickup.
    /// </summary>
    [Fact]
    public void PickupsFillNosTakeTimeAndBreakGlass()
    {
        New();
        GamePlay p = Race();
        Do("enter nos");
        Assert.Equal(0.5f, p.NosFillBtn.fillAmount);
        Assert.True(p.NosBtn.GetComponent<Button>().interactable && p.NOSCanvesObj.activeSelf && Named("nos").GetComponent<AudioSource>().isPlaying);
        Assert.False(Named("nos pickup").activeSelf);
        Do("enter nos", "enter nos");
        Assert.Equal(1f, p.NosFillBtn.fillAmount);
        Do("wait 1.6");
        Assert.False(p.NOSCanvesObj.activeSelf);
        float seconds = p.secondsCount;
        // A time pickup takes 10 from the seconds count.
        Do("enter time");
        Assert.Equal(seconds - 10, p.secondsCount, 3);
        Assert.True(p.TimeCanvasObj.activeSelf);
        Do("wait 1.6");
        Assert.False(p.TimeCanvasObj.activeSelf);
        // Breaking glass makes every shard's Rigidbody non-kinematic so physics moves it.
        Do("enter Glass");
        Assert.All(Named("Glass").GetComponentsInChildren<Rigidbody>(), shard => Assert.False(shard.isKinematic));
    }

    /// <summary>
    /// The boost button is switched off even though the test turned it on first, because the NOS
    /// fill is still zero when a time pickup is collected.
    /// </summary>
    [Fact]
    public void TheBoostButtonIsOffAtAnEmptyFill()
    {
        New();
        GamePlay p = Race();
        p.NosBtn.GetComponent<Button>().interactable = true;
        Do("enter time");
        Assert.False(p.NosBtn.GetComponent<Button>().interactable);
    }

    /// <summary>
    /// Each trigger maps to the shot camera at the same index and sets time scale 0.5. At 3.9 s
    /// after the trigger the scale is still 0.5; by 4.1 s it is back to 1 with the race camera
    /// restored. At half speed, these times are 1.95 and 2.05 game seconds.
    /// </summary>
    [Theory]
    [InlineData("slowmo", 0)]
    [InlineData("slowmo1", 1)]
    [InlineData("slowmo2", 2)]
    [InlineData("slowmo3", 3)]
    [InlineData("slowmo4", 4)]
    public void SlowMotionSwitchesToAShotCameraForTwoGameSeconds(string trigger, int camera)
    {
        New();
        GamePlay p = Race();
        Do("wait 0.1", "enter " + trigger, "wait 0.1");
        Assert.Equal((0.5f, false), (Time.timeScale, p.RCCCAM.activeSelf));
        Assert.Equal(new[] { p.Cams[camera] }, Shown(p.Cams));
        Faces(p.Cams[camera].transform, Car.position);
        Do("wait 3.8");
        Assert.Equal(0.5f, Time.timeScale);
        Do("wait 0.2");
        Assert.Equal((1f, true), (Time.timeScale, p.RCCCAM.activeSelf));
        Assert.Empty(Shown(p.Cams));
    }

    /// <summary>
    /// Lifting the car far above the track for 3.02 s leaves it intact, and at 3.08 s it is
    /// wrecked. Child 2, the wreck, replaces child 3. The camera follows the wreck at the fitted
    /// height of 1.1 and distance of 2.64.
    /// </summary>
    [Fact]
    public void ThreeSecondsOffTheTrackWrecksTheCarOnce()
    {
        New();
        GamePlay p = Race();
        Do("wait 0.1", "move 0 1 5000", "wait 2.96");
        Assert.False(Car.GetChild(2).gameObject.activeSelf);
        string log = Do("wait 0.06");
        Assert.True(Car.GetChild(2).gameObject.activeSelf && p.BrokenGalss.activeSelf);
        Assert.False(Car.GetChild(3).gameObject.activeSelf || p.RCCCAM.transform.GetChild(2).gameObject.activeSelf);
        Assert.Same(Car.GetChild(2), RCC_Camera.instance.playerCar);
        Near(Car.GetChild(2).position + new Vector3(0, 1.1f, -2.64f), RCC_Camera.instance.transform.position);
        // The failed panel appears between 3.4 s and 3.6 s after the wreck.
        Do("wait 3.4");
        Assert.False(p.FailedPanel.activeSelf);
        log += Do("wait 0.2", "wait 5");
        Assert.True(p.FailedPanel.activeSelf);
        // The failure analytics event fires once, even with five more seconds of play. "failed" is
        // printed twice before the interstitial.
        Assert.Single(Regex.Matches(log, "Analytics: screen \"Level Failed Before CheckPoint : 1\""));
        Assert.Contains("failed\nfailed\nAd: interstitial (level failed)", log);
    }

    /// <summary>
    /// Dropping back onto the track at 2.5 s restarts the count, so 2.5 s more does not wreck the
    /// car.
    /// </summary>
    [Fact]
    public void LandingBeforeThreeSecondsResetsTheAirTime()
    {
        New();
        Race();
        Do("move 0 1 5000", "wait 2.5", "move 0 1 0", "wait 0.1", "move 0 -5 0", "wait 2.5");
        Assert.False(CarConditioner.instance.Failed);
    }

    /// <summary>
    /// Hovering 5 units up with no horizontal move counts as off the track too.
    /// </summary>
    [Fact]
    public void ThreeSecondsHighAboveTheTrackWrecksTheCar()
    {
        New();
        Race();
        Do("move 0 5 0", "wait 3.02");
        Assert.True(CarConditioner.instance.Failed);
    }

    /// <summary>
    /// Pause sets the time scale to 0.0001 rather than 0, and UnPause restores it to 1.
    /// </summary>
    [Fact]
    public void PauseResumeRetryHomeAndRespawn()
    {
        GamePlay p = Resume(4);
        Assert.Contains("Ad: interstitial (pause)", Do("click Pause"));
        Assert.Equal((0.0001f, true), (Time.timeScale, p.PausePanel.activeSelf));
        Do("click UnPause");
        Assert.Equal((1f, false), (Time.timeScale, p.PausePanel.activeSelf));
        Do("click retryButton", "wait 0.2");
        // Arguments are evaluated left to right, so the old instance is compared before p is
        // reassigned to the reloaded one.
        Assert.NotSame(p, p = GamePlay.instance);
        Assert.Equal(4, CarConditioner.instance.CheckPointNbr);
        // Respawning at the first point clears the saved checkpoint and clock before the reload,
        // so the new race starts from checkpoint 0.
        Do("wait 2", "click SpwanAtFirstPoint");
        Assert.Equal((0, 0, 0), (PlayerPrefs.GetInt("checkpoint"), PlayerPrefs.GetInt("min"), PlayerPrefs.GetInt("sec")));
        Do("wait 0.2");
        Assert.NotSame(p, GamePlay.instance);
        Assert.Equal(0, CarConditioner.instance.CheckPointNbr);
        Do("click Home", "wait 0.2");
        Assert.True(Object.FindObjectOfType<Menu>());
    }

    /// <summary>
    /// Both flags are first set to the opposite of the expected values, so the assertion proves the
    /// mode click writes each flag and also resumes time.
    /// </summary>
    [Theory]
    [InlineData("Steering", true, false)]
    [InlineData("Accele", false, true)]
    [InlineData("simple", false, false)]
    public void SteeringModesSetTheControllerAndResume(string mode, bool wheel, bool accelerometer)
    {
        New();
        Race();
        RCC_Settings.instance.useSteeringWheelForSteering = !wheel;
        RCC_Settings.instance.useAccelerometerForSteering = !accelerometer;
        Do("click Pause", "click " + mode);
        Assert.Equal((wheel, accelerometer, 1f), (RCC_Settings.instance.useSteeringWheelForSteering, RCC_Settings.instance.useAccelerometerForSteering, Time.timeScale));
    }

    /// <summary>
    /// The car's config fits the third-person camera to distance 2.64 and height 1.1.
    /// </summary>
    [Fact]
    public void TheVehicleCameraFitsTheCar()
    {
        New();
        Race();
        RCC_Camera camera = RCC_Camera.instance;
        Assert.Equal(2.64f, camera.TPSDistance, 3);
        Assert.Equal(1.1f, camera.TPSHeight, 3);
        // With the race camera inactive, SetCameraSettings leaves the distance set by hand
        // untouched.
        GamePlay.instance.RCCCAM.SetActive(false);
        camera.TPSDistance = 6;
        Car.GetComponent<RCC_CameraConfig>().SetCameraSettings();
        Assert.Equal(6f, camera.TPSDistance);
    }

    /// <summary>
    /// The car starts inactive so all bounds exist before the fit runs on activation. The large
    /// trail box and the particle box 40 units up would change the result if counted. From the 1 ×
    /// 0.5 × 1.6 body alone, distance is 0.96 and height stays at 1 despite the 0.5 box height.
    /// </summary>
    [Fact]
    public void TheFitSkipsTrailsAndParticlesAndKeepsAHeightOfOne()
    {
        New();
        GameObject car = new GameObject("small car");
        car.SetActive(false);
        car.AddComponent<Renderer>().bounds = new Bounds(Vector3.zero, new Vector3(1, 0.5f, 1.6f));
        car.AddComponent<TrailRenderer>().bounds = new Bounds(Vector3.zero, new Vector3(30, 30, 30));
        car.AddComponent<ParticleSystemRenderer>().bounds = new Bounds(new Vector3(0, 40, 0), Vector3.zero);
        RCC_CameraConfig config = car.AddComponent<RCC_CameraConfig>();
        car.SetActive(true);
        Assert.Equal(0.96f, config.distance, 3);
        Assert.Equal(1f, config.height);
    }

    /// <summary>
    /// After 90° about X, the vector (0,1,1) becomes (0,-1,1). A one-second spin turns the in-plane
    /// part by 30° (0.5 and 0.87). A local spin is about the turntable's own up, now world Z, so Z
    /// stays 1; a world spin is about world Y, so Y stays -1.
    /// </summary>
    [Theory]
    [InlineData(ETFXRotation.spaceEnum.Local, -0.87f, 1f)]
    [InlineData(ETFXRotation.spaceEnum.World, -1f, 0.87f)]
    public void TheTurntableSpinsAboutItsOwnOrTheWorldAxes(ETFXRotation.spaceEnum space, float y, float z)
    {
        New();
        Transform turntable = Showroom().ShowRoomCars[0].transform.parent;
        turntable.rotation = Quaternion.Euler(new Vector3(90, 0, 0));
        turntable.GetComponent<ETFXRotation>().rotateSpace = space;
        Do("wait 1");
        Near(new Vector3(0.5f, y, z), turntable.rotation * new Vector3(0, 1, 1));
    }

    /// <summary>
    /// By 6.3 s the dead camera faces the wreck, and the skybox rotation equals elapsed time × 1.2.
    /// The start effect has no Light, and its audio pitch is randomized within 0.9–1.1.
    /// </summary>
    [Fact]
    public void RaceHelpersFaceFadeAndPlay()
    {
        New();
        GamePlay p = Race();
        Do("wait 6.3");
        Faces(p.DeadCam.transform, Car.GetChild(2).position);
        Assert.Equal(Time.time * 1.2f, RenderSettings.skybox.GetFloat("_Rotation"), 3);
        Assert.Null(p.StartPartcals.GetComponent<Light>());
        Assert.InRange(p.StartPartcals.GetComponent<AudioSource>().pitch, 0.9f, 1.1f);
        Assert.NotEqual(1f, p.StartPartcals.GetComponent<AudioSource>().pitch);
        PeopleController person = Named("crowd member").GetComponent<PeopleController>();
        person.GetComponent<Animator>().clip = null;
        // An expired timer makes the crowd member pick a clip from animNames and restart the timer
        // at 3–5 s.
        person.timer = -1;
        Do("wait 0.02");
        Assert.Contains(person.GetComponent<Animator>().clip, person.animNames);
        Assert.InRange(person.timer, 3, 5);
        // The expected forward is level although the target is 30 units up.
        person.SetTarget(new Vector3(-5, 30, 0));
        Near(new Vector3(1, 0, 0), person.transform.forward);
    }
}
