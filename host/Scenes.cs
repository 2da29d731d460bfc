// The three scenes, built as blank objects with exactly what the scripts' fields, GetChild calls
// and names need.
using System.Linq;
using Cinemachine;
using EpicToonFX;
using UnityEngine;
using UnityEngine.UI;

public static partial class Host
{
    /// <summary>
    /// The track collider is put on layer 8, and each player car's layermask is 1 &lt;&lt; 8 = 256,
    /// so the raycast sees only the track.
    /// </summary>
    const int Track = 8;

    /// <summary>
    /// The parent is set before SetActive. SetActive(true) calls Engine.Wake, which returns at once
    /// while LoadScene is building a scene, so no Awake runs until the whole scene exists.
    /// </summary>
    static GameObject Go(string name, Transform parent = null, bool active = true)
    {
        GameObject g = new GameObject(name);
        if (parent)
            g.transform.SetParent(parent);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// This makes a new object that carries a single component of type T and returns the component,
    /// not the object.
    /// </summary>
    static T Add<T>(string name, Transform parent = null, bool active = true) where T : Component, new()
    {
        return Go(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// The position is set after any parent, and the Transform setter turns it into a local one, so
    /// the numbers given are world coordinates. It returns the object for chaining.
    /// </summary>
    static GameObject At(this GameObject g, float x, float y, float z)
    {
        g.transform.position = new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// make gets the indices 0 to count-1 in order, so element i of the array is the object built
    /// for index i.
    /// </summary>
    static GameObject[] Many(int count, System.Func<int, GameObject> make)
    {
        return Enumerable.Range(0, count).Select(make).ToArray();
    }

    /// <summary>
    /// The loading panel starts hidden with its slider and text inside it. The sound button shows
    /// and the mute button is hidden.
    /// </summary>
    static void MenuScene()
    {
        Menu menu = Add<Menu>("Menu");
        menu.Loading = Go("Loading", null, false);
        menu.slider = Add<Slider>("slider", menu.Loading.transform);
        menu.ProgressText = Add<Text>("ProgressText", menu.Loading.transform);
        menu.soundBtn = Go("soundBtn");
        menu.muteBtn = Go("muteBtn", null, false);
    }

    static void ShowroomScene()
    {
        CarSelectionSceneHandler s = Add<CarSelectionSceneHandler>("CarSelectionSceneHandler");
        // Each car i sits in an inactive holder i and a turntable i; only index 0 is active. This
        // leaves cars 1 to 4 inactive in the hierarchy until both the holder and the car are
        // shown. The children of a car are, in order, wheels (0), plates (1) and body (2).
        s.ShowRoomCars = Many(5, i =>
        {
            // The turntable gets rotateVector (0, 30, 0) before it has woken.
            ETFXRotation turntable = Add<ETFXRotation>("turntable " + i, Go("holder " + i, null, i == 0).transform);
            turntable.rotateVector = new Vector3(0, 30, 0);
            GameObject car = Go("car " + i, turntable.transform, i == 0);
            // Wheel variant 0 starts shown, while no plate variant is shown at first.
            Variants(Go("wheels", car.transform), "wheel", true);
            Variants(Go("plates", car.transform), "plate", false);
            Add<Renderer>("body " + i, car.transform);
            return car;
        });
        // GetChild(2) depends on the child order above; adding or moving a child before the body
        // would point Body at the wrong object.
        s.Body = s.ShowRoomCars.Select(car => car.transform.GetChild(2).gameObject).ToArray();
        // All five CarPos marks are at (0, 0, -1), so every car has the same place.
        s.CarPos = Many(5, i => Go("CarPos " + i).At(0, 0, -1));
        s.CarResetPos = Go("CarResetPos").At(0, 0.5f, 0);
        // There are five car prices, one per showroom car, from 0 for car 0 up to 2000 for car 4.
        // There are four wheel prices and four plate prices, one per variant that Variants makes.
        s.CarsPrice = new[] { 0, 400, 800, 1200, 2000 };
        s.WheelPrice = new[] { 0, 100, 150, 200 };
        s.PlatesPrice = new[] { 50, 50, 80, 120 };
        s.loadingScreen = Go("loadingScreen", null, false);
        s.slider = Add<Slider>("slider", s.loadingScreen.transform);
        s.progressText = Add<Text>("progressText", s.loadingScreen.transform);
        s.CarSelectionPanel = Go("CarSelectionPanel");
        s.SelectCarButton = Go("SelectCarButton");
        s.UnlockCarButton = Go("UnlockCarButton", null, false);
        s.ShowRoomCarNextButton = Add<Button>("ShowRoomCarNextButton").gameObject;
        s.ShowRoomCarBackButton = Add<Button>("ShowRoomCarBackButton", null, false).gameObject;
        s.CoustomizionBtn = Add<Button>("CoustomizionBtn").gameObject;
        s.GoBtn = Add<Button>("GoBtn").gameObject;
        s.CarPriceText = Add<Text>("CarPriceText");
        // The text starts as " OWNED", with a leading space.
        s.CarPriceText.text = " OWNED";
        s.CashText = Add<Text>("CashText");
        s.NotEnoughCashPanel = Go("NotEnoughCashPanel", null, false);
        s.CoustomizionPanel = Go("CoustomizionPanel", null, false);
        s.WheelSelectBtn = Go("WheelSelectBtn");
        s.WheelBuyBTn = Go("WheelBuyBTn", null, false);
        s.PlatesSelectBtn = Go("PlatesSelectBtn");
        s.PlatesBuyBtn = Go("PlatesBuyBtn", null, false);
        s.Particals = Go("Particals");
        Add<ParticleSystem>("switch particles", s.Particals.transform);
        s.ColorPicker_ = Go("ColorPicker_", null, false);
        // The palette has four colours, so SelectColor accepts indices 0 to 3. The picker object
        // starts hidden, so ColorPicker.Awake and its instance wait until it is shown.
        s.ColorPicker_.AddComponent<ColorPicker>().Colors = new[] { new Color(1, 0, 0), new Color(0, 0.4f, 1), new Color(1, 0.8f, 0), new Color(0.1f, 0.1f, 0.1f) };
        s.a = 2;
        // Each camera mark faces the origin. For example, CamIntPos at (0, 2, -8) looks along (0,
        // -2, 8).
        s.CamIntPos = View("CamIntPos", 0, 2, -8);
        s.WheelCamPos = View("WheelCamPos", 3, 0.5f, -2);
        s.PaintCamPos = View("PaintCamPos", -4, 2, -4);
        s.PlatesCamPos = View("PlatesCamPos", 0, 1, -4);
        // Cam starts at the same place and facing as CamIntPos.
        s.Cam = View("Cam", 0, 2, -8);
        // CamMovement gets the FreeLook on the same object as its MainCamera.
        s.Cam.AddComponent<CamMovement>().MainCamera = s.Cam.AddComponent<CinemachineFreeLook>();
    }

    /// <summary>
    /// This makes four children named name 0 to name 3. Only variant 0 is active, and only when
    /// firstShown is true.
    /// </summary>
    static void Variants(GameObject parent, string name, bool firstShown)
    {
        for (int j = 0; j < 4; j++)
            Go(name + " " + j, parent.transform, firstShown && j == 0);
    }

    /// <summary>
    /// The object is placed first and then turned, because LookAt works from the world position.
    /// </summary>
    static GameObject View(string name, float x, float y, float z)
    {
        GameObject g = Go(name).At(x, y, z);
        g.transform.LookAt(Vector3.zero);
        return g;
    }

    static void GameScene()
    {
        GamePlay p = Add<GamePlay>("GamePlay");
        GameObject route = Go("route");
        // The track box is centred at (0, 0, 500) with size (40, 1, 1200). It covers x from -20 to
        // 20, y from -0.5 to 0.5 and z from -100 to 1100, which is under every spawn point.
        Go("track", route.transform).At(0, 0, 500).AddComponent<Collider>().size = new Vector3(40, 1, 1200);
        // The track is the first child of route, so GetChild(0) reaches it before the checkpoints
        // are added.
        route.transform.GetChild(0).gameObject.layer = Track;
        // Checkpoint holder i is hidden under route. It holds spawn i at (0, 1, 100i) and a
        // trigger named "checkpoint" at (0, 6, 100i + 50); for checkpoint 3 the spawn is at z 300
        // and the trigger at z 350. Every trigger has the same name, so "enter checkpoint" hits
        // the first active one.
        GameObject[] checkPoints = Many(10, i =>
        {
            GameObject holder = Go("checkpoint " + i, route.transform, false);
            Go("spawn " + i, holder.transform).At(0, 1, 100 * i);
            Go("checkpoint", holder.transform).At(0, 6, 100 * i + 50).AddComponent<Collider>();
            return holder;
        });
        // The vehicle camera starts hidden with its RCC_Camera. Its children are, in order,
        // camera, a hidden checkpoint effect and speed lines.
        p.RCCCAM = Go("RCCCAM", null, false);
        p.RCCCAM.AddComponent<RCC_Camera>();
        Go("camera", p.RCCCAM.transform);
        Go("checkpoint effect", p.RCCCAM.transform, false);
        Go("speed lines", p.RCCCAM.transform);
        // All five cars share the same checkpoint array and vehicle camera, and each starts hidden
        // at (0, 1, 0). The children of a car are, in order, wheels (0), plates (1), wrecked car
        // (2) and body (3).
        p.PlayerCars = Many(5, i =>
        {
            GameObject car = Go("player car " + i, null, false).At(0, 1, 0);
            CarConditioner conditioner = car.AddComponent<CarConditioner>();
            conditioner.CheckPoints = checkPoints;
            conditioner.RCC_CAM = p.RCCCAM;
            conditioner.layermask = 1 << Track;
            car.AddComponent<RCC_CameraConfig>();
            GameObject wheels = Go("wheels", car.transform);
            // Each of the four wheel slots has four variants, none of them shown at first.
            for (int k = 0; k < 4; k++)
                Variants(Go("wheel slot " + k, wheels.transform), "wheel", false);
            Variants(Go("plates", car.transform), "plate", false);
            Go("wrecked car " + i, car.transform, false);
            // The bounds have centre (0, 1, 0) and size (2, 1.4, 4.4), which the Bounds
            // constructor keeps as extents (1, 0.7, 2.2). They are fixed values and do not move
            // with the car.
            Add<Renderer>("body " + i, car.transform).bounds = new Bounds(new Vector3(0, 1, 0), new Vector3(2, 1.4f, 4.4f));
            return car;
        });
        // GetChild(3) is the body only while wheels, plates and wrecked car stay as the first
        // three children.
        p.Body = p.PlayerCars.Select(car => car.transform.GetChild(3).gameObject).ToArray();
        foreach (string name in new[] { "nos", "time" })
        {
            // Both pickups float at y 6, with nos at z 150 and time at z 250. Each has a collider
            // and a sound, a shown pickup child and a hidden effect child.
            GameObject pickup = Go(name).At(0, 6, name == "nos" ? 150 : 250);
            pickup.AddComponent<Collider>();
            pickup.AddComponent<AudioSource>();
            Go(name + " pickup", pickup.transform);
            Go(name + " effect", pickup.transform, false);
        }
        // The glass trigger sits at z 350 and holds three kinematic shards.
        GameObject glass = Go("Glass").At(0, 6, 350);
        glass.AddComponent<Collider>();
        glass.AddComponent<AudioSource>();
        for (int k = 0; k < 3; k++)
            Add<Rigidbody>("shard", glass.transform).isKinematic = true;
        // The five slowmo triggers all sit at (0, 6, 450), so "enter slowmo1" and the others reach
        // each one by its own name.
        foreach (string name in new[] { "slowmo", "slowmo1", "slowmo2", "slowmo3", "slowmo4" })
            Go(name).At(0, 6, 450).AddComponent<Collider>();
        // Shot camera i is hidden at (10, 5, 100i), beside the spawn of checkpoint i.
        p.Cams = Many(5, i => Go("shot camera " + i, null, false).At(10, 5, 100 * i));
        foreach (GameObject cam in p.Cams)
            cam.AddComponent<lookAt>();
        p.DeadCam = Go("DeadCam").At(5, 5, -5);
        p.DeadCam.AddComponent<deadCam>();
        p.GetReady = Go("GetReady");
        // The countdown children are "3", "2", "1" and "GO", in this order and all hidden, so
        // GetChild(0) is "3".
        foreach (string count in new[] { "3", "2", "1", "GO" })
            Go(count, p.GetReady.transform, false);
        p.Env = Go("Env", null, false);
        p.Env.AddComponent<RotateSky>();
        // The scene makes a fresh skybox material, so _Rotation reads 0 until RotateSky sets it.
        RenderSettings.skybox = new Material();
        for (int k = 0; k < 3; k++)
        {
            // Three crowd members stand at x -15 and z 0, 40 and 80, each with an Animator and the
            // same three animation names.
            GameObject person = Go("crowd member").At(-15, 0, 40 * k);
            person.AddComponent<Animator>();
            person.AddComponent<PeopleController>().animNames = new[] { "cheer", "clap", "wave" };
        }
        // StartPartcals starts hidden with a light, a light fade, a sound and a pitch randomizer.
        p.StartPartcals = Go("StartPartcals", null, false);
        p.StartPartcals.AddComponent<Light>();
        p.StartPartcals.AddComponent<ETFXLightFade>();
        p.StartPartcals.AddComponent<AudioSource>();
        p.StartPartcals.AddComponent<ETFXPitchRandomizer>();
        p.Cash = Add<Text>("Cash");
        p.Cash.gameObject.At(-8, 10, 0);
        // Coin place i and coin i both sit at (i, 0, 0). The coins start hidden and are kept as
        // their Image components.
        p.CoinsBackPos = Many(5, i => Go("coin place " + i).At(i, 0, 0));
        p.Coins = Many(5, i => Go("coin", null, false).At(i, 0, 0)).Select(coin => coin.AddComponent<Image>()).ToArray();
        p.NosFillBtn = Add<Image>("NosFillBtn");
        // The NOS button starts empty and cannot be pressed.
        p.NosFillBtn.fillAmount = 0;
        p.NosBtn = Add<Button>("NosBtn").gameObject;
        p.NosBtn.GetComponent<Button>().interactable = false;
        p.NOSCanvesObj = Go("NOSCanvesObj", null, false);
        p.TimeCanvasObj = Go("TimeCanvasObj", null, false);
        p.BrokenGalss = Go("BrokenGalss", null, false);
        p.Controls = Go("Controls", null, false);
        p.FailedPanel = Go("FailedPanel", null, false);
        p.PausePanel = Go("PausePanel", null, false);
        p.GameCompletePanel = Go("GameCompletePanel", null, false);
        p.GameCompleteText = Add<Text>("GameCompleteText", p.GameCompletePanel.transform);
        p.loadingScreen = Go("loadingScreen", null, false);
        p.slider = Add<Slider>("slider", p.loadingScreen.transform);
        p.progressText = Add<Text>("progressText", p.loadingScreen.transform);
        p.RetryBtn = Go("RetryBtn");
        p.RetryBtn1 = Go("RetryBtn1", null, false);
        p.timerText = Add<Text>("timerText");
        p.CheckPointNbrText = Add<Text>("CheckPointNbrText");
        // The respawn text sits inside a hidden panel, so it shows only once that panel is shown.
        p.RewpanAtText = Add<Text>("RewpanAtText", Go("respawn panel", null, false).transform);
        p.RewpanAtText.text = "Respawned at the last checkpoint";
        // There are ten rewards, the same count as the checkpoints above.
        p.RewardMoney = new[] { 12, 20, 25, 30, 35, 40, 45, 50, 60, 100 };
    }
}
