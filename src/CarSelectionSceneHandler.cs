/*
 * Runs the car showroom scene, where the player browses cars, buys them, previews and buys wheels
 * and plates, and then loads the game or menu scene. Player data lives in PlayerPrefs: cash, a
 * purchased flag per car, purchased flags per wheel and plate, per-car flags that allow wheels,
 * plates and colour, and the saved "wheels", "plates" and "car" choices. Button handlers change
 * ShowRoomCarIndex and the UI at once. Camera moves work differently: a handler sets one of the
 * bool flags, and Update eases the camera every frame until CamLerp reports arrival. Scene changes
 * show the loading screen and run LoadAsyncronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Cinemachine;

public class CarSelectionSceneHandler : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so it points at the handler that started most recently.
    /// </summary>
    public static CarSelectionSceneHandler instance;

    // Main
    public GameObject[] ShowRoomCars, Body, CarPos;
    public GameObject loadingScreen;

    // Main Ui
    public GameObject SelectCarButton, ColorPicker_, UnlockCarButton, ShowRoomCarNextButton, ShowRoomCarBackButton, CoustomizionBtn, NotEnoughCashPanel;
    public Text CarPriceText, CashText, progressText;
    public Slider slider;
    /// <summary>
    /// Indexed by car index; WheelPrice is indexed by WheelIndex and PlatesPrice by PlatesIndex.
    /// </summary>
    public int[] CarsPrice;
    public int[] WheelPrice;
    public int[] PlatesPrice;
    public int ShowRoomCarIndex;
    public int speed;

    // Customization Ui
    public float a = 1f;
    public GameObject WheelCamPos, PaintCamPos, PlatesCamPos, CamIntPos, Cam, CoustomizionPanel, CarSelectionPanel, Particals, WheelSelectBtn, WheelBuyBTn, PlatesSelectBtn, PlatesBuyBtn, GoBtn, CarResetPos;
    public int WheelIndex;
    public int PlatesIndex;
    /// <summary>
    /// The first four flags are polled by Update; a button sets one and the camera move clears it
    /// when the camera arrives.
    /// </summary>
    public bool WheelCamBool, PaintCamBool, PlatesCamBool, CamIntPosBool, EffectBool, EffectBoolRe;
    public Material[] Shader;

    void Start()
    {
        instance = this;
        // On first run the player starts with 500 cash.
        if (!PlayerPrefs.HasKey("cash"))
        {
            PlayerPrefs.SetInt("cash", 500);
        }

        CashText.text = PlayerPrefs.GetInt("cash") + " $";

        // The saved colour is applied only when this car's colour flag is 1; otherwise the
        // material keeps its own colour.
        if (PlayerPrefs.GetInt("CarCheckColor" + ShowRoomCarIndex) == 1)
        {
            print("chal ra hai");
            Body[ShowRoomCarIndex].GetComponent<Renderer>().material.SetColor("Color_383CF04C", PlayerPrefsX.GetColor("color" + ShowRoomCarIndex));

        }

        // All four wheel and plate variants are hidden first, so at most one of each shows once
        // the saved choice is re-enabled.
        for (int i = 0; i <= 3; i++)
        {
            ShowRoomCars[ShowRoomCarIndex].transform.GetChild(0).GetChild(i).gameObject.SetActive(false);
            ShowRoomCars[ShowRoomCarIndex].transform.GetChild(1).GetChild(i).gameObject.SetActive(false);
        }
        // "wheels" is a single saved choice shared by all cars; it reads 0 when unset, which shows
        // wheel variant 0.
        ShowRoomCars[ShowRoomCarIndex].transform.GetChild(0).GetChild(PlayerPrefs.GetInt("wheels")).gameObject.SetActive(true);
        // A plate shows only if the saved plate was bought and this car has a plate flag set.
        if (PlayerPrefs.GetInt("PlatePurchased" + PlayerPrefs.GetInt("plates")) == 1 && PlayerPrefs.GetInt("CarCheckPlate" + ShowRoomCarIndex) == 1)
        {
            ShowRoomCars[ShowRoomCarIndex].transform.GetChild(1).GetChild(PlayerPrefs.GetInt("plates")).gameObject.SetActive(true);
        }

        // Car 0 needs no purchase: select and customise are enabled and the unlock button is
        // hidden.
        if (ShowRoomCarIndex == 0)
        {
            SelectCarButton.SetActive(true);
            CoustomizionBtn.GetComponent<Button>().interactable = true;
            ShowRoomCarBackButton.SetActive(false);
            UnlockCarButton.SetActive(false);
        }

        GoogleAnalyticsV4.instance.LogScreen("Car Selection");
    }
    void Update()
    {
        // Each flag stays true until its move arrives, so the lerp continues over as many frames
        // as it needs.
        if (WheelCamBool)
        {
            WheelCamBool = !CamLerp(WheelCamPos);
        }
        if (PaintCamBool)
        {
            PaintCamBool = !CamLerp(PaintCamPos);
        }
        if (PlatesCamBool)
        {
            PlatesCamBool = !CamLerp(PlatesCamPos);
        }
        if (CamIntPosBool && CamLerp(CamIntPos))
        {
            BackCamOff();
        }
    }

    /// <summary>
    /// Eases Cam toward the view at rate a per second; true once it is there.
    /// </summary>
    bool CamLerp(GameObject view)
    {
        // Each frame covers the fraction a*deltaTime of the remaining gap; with a = 1 and a 0.02 s
        // frame, 2% of the distance is covered, so the approach slows as it nears the target.
        Cam.transform.position = Vector3.Lerp(Cam.transform.position, view.transform.position, a * Time.deltaTime);
        Cam.transform.rotation = Quaternion.Lerp(Cam.transform.rotation, view.transform.rotation, a * Time.deltaTime);
        // Because the approach only slows down and never overshoots, this 0.01 threshold is what
        // ends a move.
        return Vector3.Distance(Cam.transform.position, view.transform.position) < 0.01f;
    }

    void PartiacalEffects()
    {
        Particals.SetActive(false);
    }


    public void SHowRoomCarsNextButton()
    {
        EffectBool = true;
        // Car 0 is hidden on every forward step, whichever car was showing.
        ShowRoomCars[0].SetActive(false);

        Particals.transform.GetChild(0).gameObject.GetComponent<ParticleSystem>().Play();

        ShowRoomCars[ShowRoomCarIndex].SetActive(false);
        // The grandparent, the stand the car sits on, is toggled along with the car.
        ShowRoomCars[ShowRoomCarIndex].transform.parent.parent.gameObject.SetActive(false);
        ShowRoomCars[ShowRoomCarIndex + 1].SetActive(true);
        ShowRoomCars[ShowRoomCarIndex + 1].transform.parent.parent.gameObject.SetActive(true);
        ShowRoomCarIndex++;
        // The newly shown car is snapped to CarResetPos, which undoes any pose left by RestCarPos
        // or rotation.
        ShowRoomCars[ShowRoomCarIndex].transform.position = CarResetPos.transform.position;
        ShowRoomCars[ShowRoomCarIndex].transform.rotation = CarResetPos.transform.rotation;
        if (PlayerPrefs.GetInt("CarCheckColor" + ShowRoomCarIndex) == 1)
        {
            print("chal ra hai");
            Body[ShowRoomCarIndex].GetComponent<Renderer>().material.SetColor("Color_383CF04C", PlayerPrefsX.GetColor("color" + ShowRoomCarIndex));

        }
        // The price is shown first and is replaced by " OWNED" below when the car is already
        // purchased.
        CarPriceText.text = CarsPrice[ShowRoomCarIndex] + " $";
        // Example: stepping from 3 to 4 hides Next and keeps Back; at any index below 4 both
        // buttons show.
        if (ShowRoomCarIndex >= 4)
        {
            ShowRoomCarNextButton.GetComponent<Button>().interactable = false;
            ShowRoomCarNextButton.SetActive(false);

            ShowRoomCarBackButton.GetComponent<Button>().interactable = true;
            ShowRoomCarBackButton.SetActive(true);
        }
        if (ShowRoomCarIndex < 4)
        {
            ShowRoomCarNextButton.GetComponent<Button>().interactable = true;
            ShowRoomCarNextButton.SetActive(true);

            ShowRoomCarBackButton.GetComponent<Button>().interactable = true;
            ShowRoomCarBackButton.SetActive(true);
        }


        // An unset key reads 0, so a car never bought falls into the locked branch.
        if (PlayerPrefs.GetInt("PurchasedCar" + ShowRoomCarIndex) == 1)
        {
            {
                SelectCarButton.SetActive(true);
                UnlockCarButton.SetActive(false);
                CoustomizionBtn.GetComponent<Button>().interactable = true;
                CarPriceText.text = (" OWNED");
                GoBtn.GetComponent<Button>().interactable = true;
            }

        }
        else if (PlayerPrefs.GetInt("PurchasedCar" + ShowRoomCarIndex) == 0)
        {
            SelectCarButton.SetActive(false);
            UnlockCarButton.SetActive(true);
            CoustomizionBtn.GetComponent<Button>().interactable = false;
            GoBtn.GetComponent<Button>().interactable = false;
        }

        // This runs last so that car 0 always counts as owned, whatever its purchase key holds.
        if (ShowRoomCarIndex == 0)
        {
            SelectCarButton.SetActive(true);
            CoustomizionBtn.GetComponent<Button>().interactable = true;
            UnlockCarButton.SetActive(false);
        }


    }

    /// <summary>
    /// Mirrors the Next handler one step back; unlike Next, it does not force car 0 hidden.
    /// </summary>
    public void SHowRoomCarBackButton()
    {
        EffectBool = true;
        Particals.transform.GetChild(0).gameObject.GetComponent<ParticleSystem>().Play();


        ShowRoomCars[ShowRoomCarIndex].SetActive(false);
        ShowRoomCars[ShowRoomCarIndex].transform.parent.parent.gameObject.SetActive(false);
        ShowRoomCars[ShowRoomCarIndex - 1].SetActive(true);
        ShowRoomCars[ShowRoomCarIndex - 1].transform.parent.parent.gameObject.SetActive(true);
        ShowRoomCarIndex--;
        ShowRoomCars[ShowRoomCarIndex].transform.position = CarResetPos.transform.position;
        ShowRoomCars[ShowRoomCarIndex].transform.rotation = CarResetPos.transform.rotation;


        CarPriceText.text = CarsPrice[ShowRoomCarIndex] + " $";
        if (PlayerPrefs.GetInt("CarCheckColor" + ShowRoomCarIndex) == 1)
        {
            print("chal ra hai");
            Body[ShowRoomCarIndex].GetComponent<Renderer>().material.SetColor("Color_383CF04C", PlayerPrefsX.GetColor("color" + ShowRoomCarIndex));

        }
        if (ShowRoomCarIndex > 0)
        {
            ShowRoomCarNextButton.GetComponent<Button>().interactable = true;
            ShowRoomCarNextButton.SetActive(true);

            ShowRoomCarBackButton.GetComponent<Button>().interactable = true;
            ShowRoomCarBackButton.SetActive(true);
        }


        if (PlayerPrefs.GetInt("PurchasedCar" + ShowRoomCarIndex) == 1)
        {
            {
                SelectCarButton.SetActive(true);
                UnlockCarButton.SetActive(false);
                CoustomizionBtn.GetComponent<Button>().interactable = true;
                CarPriceText.text = (" OWNED");
                GoBtn.GetComponent<Button>().interactable = true;
            }

        }
        else if (PlayerPrefs.GetInt("PurchasedCar" + ShowRoomCarIndex) == 0)
        {
            SelectCarButton.SetActive(false);
            UnlockCarButton.SetActive(true);
            CoustomizionBtn.GetComponent<Button>().interactable = false;
            GoBtn.GetComponent<Button>().interactable = false;
        }

        // At index 0 Back is hidden, and select, customise and Go are enabled because car 0 is
        // free.
        if (ShowRoomCarIndex == 0)
        {
            ShowRoomCarBackButton.GetComponent<Button>().interactable = false;
            ShowRoomCarBackButton.SetActive(false);

            ShowRoomCarNextButton.GetComponent<Button>().interactable = true;
            ShowRoomCarNextButton.SetActive(true);

            SelectCarButton.SetActive(true);
            CoustomizionBtn.GetComponent<Button>().interactable = true;
            UnlockCarButton.SetActive(false);
            GoBtn.GetComponent<Button>().interactable = true;
        }


    }

    public void BuyCar()
    {
        // Example: with 500 cash and a price of 300, cash drops to 200 and the car is marked
        // owned; with 200 cash only the not-enough-cash panel opens.
        if (PlayerPrefs.GetInt("cash") >= CarsPrice[ShowRoomCarIndex])
        {
            PlayerPrefs.SetInt("cash", PlayerPrefs.GetInt("cash") - CarsPrice[ShowRoomCarIndex]);
            CashText.text = PlayerPrefs.GetInt("cash") + " $";

            SelectCarButton.SetActive(true);
            CarPriceText.text = (" OWNED");

            CoustomizionBtn.GetComponent<Button>().interactable = true;
            GoBtn.GetComponent<Button>().interactable = true;

            UnlockCarButton.SetActive(false);


            // This flag is what makes later Next and Back visits show " OWNED" for this car.
            PlayerPrefs.SetInt("PurchasedCar" + ShowRoomCarIndex, 1);

        }
        else
        {
            NotEnoughCashPanel.SetActive(true);
        }
    }
    public void SelectCarButtonF()
    {
        // Hides the first five showroom cars and then shows only the current one.
        for (int i = 0; i <= 4; i++)
        {
            ShowRoomCars[i].SetActive(false);
        }
        ShowRoomCars[ShowRoomCarIndex].SetActive(true);
    }

    public void WheelsF()
    {
        WheelCamBool = true;

    }

    /// <summary>
    /// Previews wheel variant i on the current car without saving it; ThisSWheel saves the choice
    /// and BackBtn reverts to the saved look.
    /// </summary>
    public void SelectWheels(int i)
    {
        WheelIndex = i;
        // Wheel 0 is free; any other wheel offers Select only when it was bought and this car's
        // wheel flag is set.
        if (i == 0)
        {
            WheelSelectBtn.SetActive(true);
            WheelBuyBTn.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("WheelPurchased" + i) == 1 && PlayerPrefs.GetInt("CarCheckWheel" + ShowRoomCarIndex) == 1)
        {
            WheelSelectBtn.SetActive(true);
            WheelBuyBTn.SetActive(false);
        }
        else
        {
            WheelSelectBtn.SetActive(false);
            WheelBuyBTn.SetActive(true);
        }

        for (int j = 0; j <= 3; j++)
        {
            ShowRoomCars[ShowRoomCarIndex].transform.GetChild(0).GetChild(j).gameObject.SetActive(false);
        }

        ShowRoomCars[ShowRoomCarIndex].transform.GetChild(0).GetChild(i).gameObject.SetActive(true);



    }

    /// <summary>
    /// Saves WheelIndex as the shared "wheels" choice without checking any purchase flag, then
    /// shows that variant.
    /// </summary>
    public void ThisSWheel()
    {
        for (int j = 0; j < 3; j++)
        {
            ShowRoomCars[ShowRoomCarIndex].transform.GetChild(0).GetChild(j).gameObject.SetActive(false);
        }
        PlayerPrefs.SetInt("wheels", WheelIndex);
        ShowRoomCars[ShowRoomCarIndex].transform.GetChild(0).GetChild(PlayerPrefs.GetInt("wheels")).gameObject.SetActive(true);
    }

    public void BuyWheelBtn()
    {
        // A purchase sets the wheel's flag for every car and sets the wheel flag only for the
        // current car; SelectWheels needs both flags.
        if (PlayerPrefs.GetInt("cash") >= WheelPrice[WheelIndex])
        {
            PlayerPrefs.SetInt("cash", PlayerPrefs.GetInt("cash") - WheelPrice[WheelIndex]);
            CashText.text = PlayerPrefs.GetInt("cash").ToString();

            PlayerPrefs.SetInt("WheelPurchased" + WheelIndex, 1);
            PlayerPrefs.SetInt("CarCheckWheel" + ShowRoomCarIndex, 1);
            print(PlayerPrefs.GetInt("WheelPurchased" + WheelIndex));
            print(PlayerPrefs.GetInt("CarCheckWheel" + ShowRoomCarIndex));
            WheelBuyBTn.SetActive(false);
            WheelSelectBtn.SetActive(true);
        }
        else
        {
            NotEnoughCashPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Restores the saved wheel and the saved plate, which discards any unsaved previews, and turns
    /// the stand rotation that RestCarPos disabled back on.
    /// </summary>
    public void BackBtn()
    {
        for (int i = 0; i <= 3; i++)
        {
            ShowRoomCars[ShowRoomCarIndex].transform.GetChild(0).GetChild(i).gameObject.SetActive(false);
            ShowRoomCars[ShowRoomCarIndex].transform.GetChild(1).GetChild(i).gameObject.SetActive(false);
        }
        // The same rule as in Start: the saved plate shows only if it was bought and this car's
        // plate flag is 1.
        if (PlayerPrefs.GetInt("PlatePurchased" + PlayerPrefs.GetInt("plates")) == 1 && PlayerPrefs.GetInt("CarCheckPlate" + ShowRoomCarIndex) == 1)
        {
            ShowRoomCars[ShowRoomCarIndex].transform.GetChild(1).GetChild(PlayerPrefs.GetInt("plates")).gameObject.SetActive(true);
        }
        ShowRoomCars[ShowRoomCarIndex].transform.GetChild(0).GetChild(PlayerPrefs.GetInt("wheels")).gameObject.SetActive(true);
        ShowRoomCars[ShowRoomCarIndex].transform.parent.GetComponent<EpicToonFX.ETFXRotation>().enabled = true;

    }


    public void PaintF()
    {
        PaintCamBool = true;


    }


    /// <summary>
    /// Besides moving the camera, this opens the colour picker and points its receiver at the
    /// current car's body.
    /// </summary>
    public void PlatesF()
    {
        PlatesCamBool = true;

        ColorPicker_.SetActive(true);
        ColorPicker.instance.receiver = Body[ShowRoomCarIndex];

    }
    /// <summary>
    /// Unlike wheels, no plate is free: every index needs its purchase flag and this car's plate
    /// flag before Select is offered.
    /// </summary>
    public void SelectPlates(int i)
    {
        PlatesIndex = i;
        if (PlayerPrefs.GetInt("PlatePurchased" + i) == 1 && PlayerPrefs.GetInt("CarCheckPlate" + ShowRoomCarIndex) == 1)
        {
            PlatesSelectBtn.SetActive(true);
            PlatesBuyBtn.SetActive(false);
        }
        else
        {
            PlatesSelectBtn.SetActive(false);
            PlatesBuyBtn.SetActive(true);
        }

        for (int j = 0; j <= 3; j++)
        {
            ShowRoomCars[ShowRoomCarIndex].transform.GetChild(1).GetChild(j).gameObject.SetActive(false);
        }

        ShowRoomCars[ShowRoomCarIndex].transform.GetChild(1).GetChild(i).gameObject.SetActive(true);
    }

    /// <summary>
    /// Saves PlatesIndex as the shared "plates" choice and shows it; Start and BackBtn still hide
    /// the plate unless both purchase flags are set.
    /// </summary>
    public void ThisPlate()
    {
        for (int j = 0; j < 3; j++)
        {
            ShowRoomCars[ShowRoomCarIndex].transform.GetChild(1).GetChild(j).gameObject.SetActive(false);
        }
        PlayerPrefs.SetInt("plates", PlatesIndex);
        ShowRoomCars[ShowRoomCarIndex].transform.GetChild(1).GetChild(PlayerPrefs.GetInt("plates")).gameObject.SetActive(true);
    }

    /// <summary>
    /// Works like BuyWheelBtn, but for plates: it sets the plate's flag for every car and this
    /// car's plate flag.
    /// </summary>
    public void BuyPlateBtn()
    {
        if (PlayerPrefs.GetInt("cash") >= PlatesPrice[PlatesIndex])
        {
            PlayerPrefs.SetInt("cash", PlayerPrefs.GetInt("cash") - PlatesPrice[PlatesIndex]);
            CashText.text = PlayerPrefs.GetInt("cash").ToString();

            PlayerPrefs.SetInt("PlatePurchased" + PlatesIndex, 1);
            PlayerPrefs.SetInt("CarCheckPlate" + ShowRoomCarIndex, 1);
            print(PlayerPrefs.GetInt("PlatePurchased" + PlatesIndex));
            print(PlayerPrefs.GetInt("CarCheckPlate" + ShowRoomCarIndex));
            PlatesBuyBtn.SetActive(false);
            PlatesSelectBtn.SetActive(true);
        }
        else
        {
            NotEnoughCashPanel.SetActive(true);
        }
    }
    /// <summary>
    /// Hides all four plate variants, then stores and shows PlatesIndex, the same as ThisPlate.
    /// </summary>
    public void SaveChages()
    {
        for (int j = 0; j <= 3; j++)
        {
            ShowRoomCars[ShowRoomCarIndex].transform.GetChild(1).GetChild(j).gameObject.SetActive(false);
        }
        PlayerPrefs.SetInt("plates", PlatesIndex);
        ShowRoomCars[ShowRoomCarIndex].transform.GetChild(1).GetChild(PlayerPrefs.GetInt("plates")).gameObject.SetActive(true);


    }
    public void CamLerpPlatesF()
    {
        PlatesCamBool = true;
    }
    /// <summary>
    /// Returns the camera to its start view and swaps the customisation panel for the car selection
    /// panel.
    /// </summary>
    public void CostomizionBackBtnF()
    {
        CamIntPosBool = true;
        CoustomizionPanel.SetActive(false);
        CarSelectionPanel.SetActive(true);

    }
    public void CamLerpBackF()
    {
        CamIntPosBool = true;
    }


    /// <summary>
    /// Called by Update once the camera reaches CamIntPos, which stops that move.
    /// </summary>
    void BackCamOff()
    {
        CamIntPosBool = false;
    }

    public void NextButton()
    {
        // GamePlay reads "car" to choose which player car to enable.
        PlayerPrefs.SetInt("car", ShowRoomCarIndex);
        loadingScreen.SetActive(true);
        StartCoroutine(LoadAsyncronously("Game"));
    }

    /// <summary>
    /// Turns off the stand rotation and puts the stand at this car's CarPos pose; BackBtn turns the
    /// rotation back on.
    /// </summary>
    public void RestCarPos()
    {
        ShowRoomCars[ShowRoomCarIndex].transform.parent.GetComponent<EpicToonFX.ETFXRotation>().enabled = false;
        ShowRoomCars[ShowRoomCarIndex].transform.parent.position = CarPos[ShowRoomCarIndex].transform.position;
        ShowRoomCars[ShowRoomCarIndex].transform.parent.rotation = CarPos[ShowRoomCarIndex].transform.rotation;
    }

    public void NotEnoughCashBtn()
    {
        // Adds 500 cash at once and updates the label, then calls the rewarded video.
        PlayerPrefs.SetInt("cash", PlayerPrefs.GetInt("cash") + 500);
        CashText.text = PlayerPrefs.GetInt("cash") + "$";
        AddsCalling.RewardedVideo();
    }

    public void BBtn()
    {
        loadingScreen.SetActive(true);
        StartCoroutine(LoadAsyncronously("menu"));
    }

    /// <summary>
    /// Unity reports load progress only up to 0.9 before activating the scene, so progress is
    /// divided by 0.9; at 0.45 the slider reads 0.5 and the text reads "50%".
    /// </summary>
    IEnumerator LoadAsyncronously(string sceneName)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        while (!operation.isDone)
        {
            float progress = Mathf.Clamp01(operation.progress / 0.9f);
            slider.value = progress;
            progressText.text = (progress * 100).ToString("00") + "%";
            yield return null;
        }
    }
}
