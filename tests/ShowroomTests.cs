/*
 * Covers the car showroom: browsing, buying, parts, paint, camera views and orbit input. Each test
 * opens a fresh showroom through Play.Showroom and drives buttons with Play.Do. It then checks the
 * current car's child variants, button states, cash text and PlayerPrefs keys. The helpers read
 * variants from the car at ShowRoomCarIndex. Child 0 holds the wheel variants, child 1 the plate
 * variants, and only indexes 0–3 are looked at.
 */
using System.Linq;
using Cinemachine;
using EpicToonFX;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Play;

public class ShowroomTests
{
    /// <summary>
    /// The colour that "SelectColor 1" applies, also used to seed saved colours.
    /// </summary>
    static readonly Color Blue = new Color(0, 0.4f, 1);

    static bool Interactable(GameObject button) => button.GetComponent<Button>().interactable;

    /// <summary>
    /// Variant i of part holder "part" on the car currently shown.
    /// </summary>
    static GameObject Variant(CarSelectionSceneHandler s, int part, int i) => s.ShowRoomCars[s.ShowRoomCarIndex].transform.GetChild(part).GetChild(i).gameObject;

    static int[] ShownVariants(CarSelectionSceneHandler s, int part) => Enumerable.Range(0, 4).Where(i => Variant(s, part, i).activeSelf).ToArray();

    /// <summary>
    /// With no saved cash the showroom shows 500. Saved wheel 2 and the saved colour appear because
    /// CarCheckColor0 marks that colour as applied.
    /// </summary>
    [Fact]
    public void ShowroomOpensWithStartingCashAndTheSavedCar()
    {
        New(false, () =>
        {
            PlayerPrefs.SetInt("wheels", 2);
            PlayerPrefsX.SetColor("color0", Blue);
            PlayerPrefs.SetInt("CarCheckColor0", 1);
        });
        Assert.Contains("Analytics: screen \"Car Selection\"", Do("click PlayBtn", "wait 0.2"));
        CarSelectionSceneHandler s = CarSelectionSceneHandler.instance;
        Assert.Equal("500 $", s.CashText.text);
        Assert.Equal(new[] { 2 }, ShownVariants(s, 0));
        Assert.Equal(Blue, s.Body[0].GetComponent<Renderer>().material.GetColor("Color_383CF04C"));
        Assert.True(s.SelectCarButton.activeSelf && Interactable(s.CoustomizionBtn));
        Assert.False(s.ShowRoomCarBackButton.activeSelf || s.UnlockCarButton.activeSelf);
        // Cash is read from PlayerPrefs each time the showroom opens, so a value written mid-test
        // shows after going back and returning.
        PlayerPrefs.SetInt("cash", 50);
        Do("click BBtn", "wait 0.2");
        Assert.Equal("50 $", Showroom().CashText.text);
    }

    /// <summary>
    /// Only car 1 and its holder are active, placed at CarResetPos with its saved colour and the
    /// 400 price. Unowned, it hides Select and disables Customize and Go.
    /// </summary>
    [Fact]
    public void BrowsingShowsOneCarWithItsPriceAndColour()
    {
        New(false, () =>
        {
            PlayerPrefsX.SetColor("color1", Blue);
            PlayerPrefs.SetInt("CarCheckColor1", 1);
        });
        CarSelectionSceneHandler s = Showroom();
        Do("click SHowRoomCarsNextButton");
        Assert.Equal(new[] { s.ShowRoomCars[1] }, Shown(s.ShowRoomCars));
        Assert.Equal(new[] { s.ShowRoomCars[1].transform.parent.parent.gameObject }, Engine.objects.Where(g => g.name.StartsWith("holder") && g.activeSelf));
        Near(s.CarResetPos.transform.position, s.ShowRoomCars[1].transform.position);
        Assert.Equal(Blue, s.Body[1].GetComponent<Renderer>().material.GetColor("Color_383CF04C"));
        Assert.Equal("400 $", s.CarPriceText.text);
        Assert.True(s.UnlockCarButton.activeSelf && s.ShowRoomCarBackButton.activeSelf && s.ShowRoomCarNextButton.activeSelf);
        Assert.False(s.SelectCarButton.activeSelf || Interactable(s.CoustomizionBtn) || Interactable(s.GoBtn));
        Assert.True(s.Particals.transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
    }

    /// <summary>
    /// A car with a PurchasedCar flag shows " OWNED" with a leading space and enables Go.
    /// </summary>
    [Fact]
    public void NextStopsAtTheLastCarAndBackAtTheFirst()
    {
        New(false, () => PlayerPrefs.SetInt("PurchasedCar3", 1));
        CarSelectionSceneHandler s = Showroom();
        Do("click SHowRoomCarsNextButton", "click SHowRoomCarsNextButton", "click SHowRoomCarsNextButton");
        Assert.Equal(" OWNED", s.CarPriceText.text);
        Assert.True(s.SelectCarButton.activeSelf && Interactable(s.GoBtn));
        Do("click SHowRoomCarsNextButton");
        // At the last car the next button is hidden, and at index 0 the back button is hidden.
        Assert.False(s.ShowRoomCarNextButton.activeSelf);
        Assert.True(s.ShowRoomCarBackButton.activeSelf);
        Do("click SHowRoomCarBackButton", "click SHowRoomCarBackButton", "click SHowRoomCarBackButton", "click SHowRoomCarBackButton");
        Assert.Equal(0, s.ShowRoomCarIndex);
        Assert.False(s.ShowRoomCarBackButton.activeSelf || s.UnlockCarButton.activeSelf);
        Assert.True(s.ShowRoomCarNextButton.activeSelf && s.SelectCarButton.activeSelf && Interactable(s.GoBtn));
    }

    /// <summary>
    /// Buying car 1 takes 400 from 500, sets PurchasedCar1 and unlocks Select, Customize and Go.
    /// </summary>
    [Fact]
    public void BuyingACarTakesThePriceAndOwnsIt()
    {
        New();
        CarSelectionSceneHandler s = Showroom();
        Do("click SHowRoomCarsNextButton", "click BuyCar");
        Assert.Equal(("100 $", " OWNED", 1), (s.CashText.text, s.CarPriceText.text, PlayerPrefs.GetInt("PurchasedCar1")));
        Assert.True(s.SelectCarButton.activeSelf && Interactable(s.CoustomizionBtn) && Interactable(s.GoBtn));
        Assert.False(s.UnlockCarButton.activeSelf);
    }

    /// <summary>
    /// With 40 cash, none of the car, wheel 3 or plate 3 is affordable. Only the panel opens, cash
    /// stays 40 and no purchase key is written.
    /// </summary>
    [Theory]
    [InlineData("click SHowRoomCarsNextButton", "click BuyCar")]
    [InlineData("click SelectWheels 3", "click BuyWheelBtn")]
    [InlineData("click SelectPlates 3", "click BuyPlateBtn")]
    public void ShortOfCashOnlyOpensThePanel(string select, string buy)
    {
        New(false, () => PlayerPrefs.SetInt("cash", 40));
        CarSelectionSceneHandler s = Showroom();
        Do(select, buy);
        Assert.True(s.NotEnoughCashPanel.activeSelf);
        Assert.Equal(40, PlayerPrefs.GetInt("cash"));
        Assert.DoesNotContain(new[] { "PurchasedCar1", "WheelPurchased3", "PlatePurchased3" }, PlayerPrefs.HasKey);
    }

    /// <summary>
    /// Select hides every other car, including one switched on by hand.
    /// </summary>
    [Fact]
    public void SelectShowsTheCurrentCarAlone()
    {
        New();
        CarSelectionSceneHandler s = Showroom();
        s.ShowRoomCars[2].SetActive(true);
        Do("click SelectCarButtonF");
        Assert.Equal(new[] { s.ShowRoomCars[0] }, s.ShowRoomCars.Where(c => c.activeSelf));
    }

    /// <summary>
    /// Selecting wheel 2 previews it and shows Buy. Buying costs 150 (500 → 350), sets
    /// WheelPurchased2 and swaps Buy for Select. The cash text here has no " $" suffix.
    /// </summary>
    [Fact]
    public void WheelsArePreviewedBoughtAndSaved()
    {
        New();
        CarSelectionSceneHandler s = Showroom();
        Do("click SelectWheels 2");
        Assert.Equal(new[] { 2 }, ShownVariants(s, 0));
        Assert.True(s.WheelBuyBTn.activeSelf && !s.WheelSelectBtn.activeSelf);
        Do("click BuyWheelBtn");
        Assert.Equal(("350", 1), (s.CashText.text, PlayerPrefs.GetInt("WheelPurchased2")));
        Assert.True(s.WheelSelectBtn.activeSelf && !s.WheelBuyBTn.activeSelf);
        // Re-previewing and then choosing the wheel saves it as the car's wheels index.
        Do("click SelectWheels 0", "click SelectWheels 2", "click ThisSWheel");
        Assert.Equal(2, PlayerPrefs.GetInt("wheels"));
        Assert.Equal(new[] { 2 }, ShownVariants(s, 0));
    }

    /// <summary>
    /// Wheel 0 is always selectable. WheelPurchased1 alone still shows Buy for wheel 1; Select
    /// appears only once CarCheckWheel0 is also set.
    /// </summary>
    [Fact]
    public void WheelZeroIsFreeAndABoughtWheelNeedsTheCarsFlag()
    {
        New(false, () => PlayerPrefs.SetInt("WheelPurchased1", 1));
        CarSelectionSceneHandler s = Showroom();
        Do("click SelectWheels 0");
        Assert.True(s.WheelSelectBtn.activeSelf && !s.WheelBuyBTn.activeSelf);
        Do("click SelectWheels 1");
        Assert.True(s.WheelBuyBTn.activeSelf && !s.WheelSelectBtn.activeSelf);
        PlayerPrefs.SetInt("CarCheckWheel0", 1);
        Do("click SelectWheels 1");
        Assert.True(s.WheelSelectBtn.activeSelf);
    }

    /// <summary>
    /// Plate 1 costs 50 (500 → 450) and writes both PlatePurchased1 and the per-car CarCheckPlate0
    /// flag.
    /// </summary>
    [Fact]
    public void PlatesArePreviewedBoughtAndSaved()
    {
        New();
        CarSelectionSceneHandler s = Showroom();
        Do("click SelectPlates 1", "click BuyPlateBtn");
        Assert.Equal(("450", 1, 1), (s.CashText.text, PlayerPrefs.GetInt("PlatePurchased1"), PlayerPrefs.GetInt("CarCheckPlate0")));
        Assert.True(s.PlatesSelectBtn.activeSelf && !s.PlatesBuyBtn.activeSelf);
        Do("click ThisPlate");
        Assert.Equal(1, PlayerPrefs.GetInt("plates"));
        Do("click SelectPlates 3");
        Assert.True(s.PlatesBuyBtn.activeSelf);
        // SaveChages writes the previewed plate index, here 3, and keeps it shown.
        Do("click SaveChages");
        Assert.Equal(3, PlayerPrefs.GetInt("plates"));
        Assert.Equal(new[] { 3 }, ShownVariants(s, 1));
    }

    /// <summary>
    /// The PlatesF click opens the colour picker aimed at car 0's body. Picking a colour paints the
    /// named shader property and saves both the colour and its CarCheckColor0 flag.
    /// </summary>
    [Fact]
    public void PaintingColoursAndSavesTheCurrentCar()
    {
        New();
        CarSelectionSceneHandler s = Showroom();
        Do("click PlatesF");
        Assert.True(s.ColorPicker_.activeSelf);
        Assert.Same(s.Body[0], ColorPicker.instance.receiver);
        Do("click SelectColor 1");
        Assert.Equal(Blue, s.Body[0].GetComponent<Renderer>().material.GetColor("Color_383CF04C"));
        Assert.Equal((Blue, 1), (PlayerPrefsX.GetColor("color0"), PlayerPrefs.GetInt("CarCheckColor0")));
    }

    /// <summary>
    /// Each word is clicked with its own 5 s wait. Afterwards the camera sits at and faces the
    /// named anchor, and every easing flag is cleared.
    /// </summary>
    [Theory]
    [InlineData("WheelsF", "WheelCamPos")]
    [InlineData("PaintF", "PaintCamPos")]
    [InlineData("PlatesF", "PlatesCamPos")]
    [InlineData("CamLerpPlatesF", "PlatesCamPos")]
    [InlineData("WheelsF CostomizionBackBtnF", "CamIntPos")]
    [InlineData("PaintF CamLerpBackF", "CamIntPos")]
    public void CustomizeEasesTheCameraToEachView(string clicks, string view)
    {
        New();
        CarSelectionSceneHandler s = Showroom();
        foreach (string click in clicks.Split(' '))
            Do("click " + click, "wait 5");
        Transform target = Named(view).transform;
        Near(target.position, s.Cam.transform.position);
        Near(target.forward, s.Cam.transform.forward);
        Assert.False(s.WheelCamBool || s.PaintCamBool || s.PlatesCamBool || s.CamIntPosBool);
    }

    /// <summary>
    /// RestCarPos stops the turntable spin and parks it at CarPos[0]. BackBtn restores the saved
    /// wheel 1 over the previewed 3 and restarts the spin.
    /// </summary>
    [Fact]
    public void LeavingCustomizeRestoresTheSavedPartsAndTurntable()
    {
        New(false, () => PlayerPrefs.SetInt("wheels", 1));
        CarSelectionSceneHandler s = Showroom();
        Do("click CostomizionBackBtnF");
        Assert.True(s.CarSelectionPanel.activeSelf && !s.CoustomizionPanel.activeSelf);
        Transform turntable = s.ShowRoomCars[0].transform.parent;
        Do("click RestCarPos", "click SelectWheels 3", "wait 1");
        Assert.False(turntable.GetComponent<ETFXRotation>().enabled);
        Near(s.CarPos[0].transform.position, turntable.position);
        Assert.Equal(s.CarPos[0].transform.rotation, turntable.rotation);
        Do("click BackBtn");
        Assert.Equal(new[] { 1 }, ShownVariants(s, 0));
        Assert.True(turntable.GetComponent<ETFXRotation>().enabled);
    }

    /// <summary>
    /// The rewarded video adds 500 to the starting 500, and this text has no space before "$".
    /// </summary>
    [Fact]
    public void FreeCashAddsFiveHundred()
    {
        New();
        CarSelectionSceneHandler s = Showroom();
        Assert.Contains("Ad: rewarded video", Do("click NotEnoughCashBtn"));
        Assert.Equal("1000$", s.CashText.text);
    }

    [Fact]
    public void GoOpensTheRaceAndBackTheMenu()
    {
        New();
        Showroom();
        Do("click BBtn", "wait 0.2");
        Assert.True(Object.FindObjectOfType<Menu>());
        Showroom();
        // Buying car 1 and going to the race saves 1 as the chosen car.
        Do("click SHowRoomCarsNextButton", "click BuyCar", "click NextButton", "wait 0.2");
        Assert.Equal(1, PlayerPrefs.GetInt("car"));
        Assert.True(Object.FindObjectOfType<GamePlay>());
    }

    /// <summary>
    /// A drag writes its deltas to the orbit axes for one frame only; 0.02 s later both are back to
    /// 0.
    /// </summary>
    [Fact]
    public void DraggingTheMouseOrbitsTheCamera()
    {
        New();
        CinemachineFreeLook look = Showroom().Cam.GetComponent<CinemachineFreeLook>();
        Do("drag 3 -2");
        Assert.Equal((3f, -2f), (look.m_XAxis.m_InputAxisValue, look.m_YAxis.m_InputAxisValue));
        Do("wait 0.02");
        Assert.Equal((0f, 0f), (look.m_XAxis.m_InputAxisValue, look.m_YAxis.m_InputAxisValue));
    }

    /// <summary>
    /// On Android a touch overwrites the axis, 5 becoming 2, only at x 600 and only when not over
    /// UI. Otherwise the 5 set beforehand stays.
    /// </summary>
    [Theory]
    [InlineData(600, false, 2f)]
    [InlineData(300, false, 5f)]
    [InlineData(600, true, 5f)]
    public void OnAndroidOnlyAFingerRightOfFortyPercentAndOffUIOrbits(int x, bool overUI, float input)
    {
        New(true);
        CinemachineFreeLook look = Showroom().Cam.GetComponent<CinemachineFreeLook>();
        look.m_XAxis.m_InputAxisValue = 5;
        EventSystem.current.overUI = overUI;
        Do("touch " + x + " 20 10");
        Assert.Equal(input, look.m_XAxis.m_InputAxisValue);
        // The flag is cleared before waiting so the reset to 0 is checked without UI blocking.
        EventSystem.current.overUI = false;
        Do("wait 0.04");
        Assert.Equal(0f, look.m_XAxis.m_InputAxisValue);
    }
}
