/*
 * Sets up the driving scene from the choices saved in the showroom: the car, its colour, plate and
 * wheels, and the timer saved in "min" and "sec". Update advances the timer every frame. Buttons
 * pause, resume, retry, go home or restart from the first checkpoint; each one that leaves the
 * scene shows the loading screen and runs LoadAsyncronously. GetReady_ plays a timed countdown,
 * then shows the controls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Cinemachine;


public class GamePlay : MonoBehaviour
{
    public static GamePlay instance;

    public Image NOSBar, NosFillBtn, NosCover;
    public Image[] Coins;
    public GameObject[] PlayerCars, CoinsBackPos, Body, Cams;
    public GameObject Env, NosBtn, FailedPanel, loadingScreen, PausePanel, DeadCam, NOSCanvesObj, TimeCanvasObj, BrokenGalss, GetReady, Controls, GameCompletePanel, RCCCAM, StartPartcals;
    public GameObject RetryBtn, RetryBtn1;

    public Text timerText, SpeedText, Cash;
    public Text progressText, CheckPointNbrText;
    public Text RewpanAtText, GameCompleteText;
    /// <summary>
    /// Loaded from "min" and "sec" in Start, so a reloaded scene resumes the saved time.
    /// </summary>
    public float secondsCount, minuteCount;
    
    public int[] RewardMoney;
    public Slider slider;

    void Start()
    {
        Env.SetActive(true);
        // Delays turning on the camera object by a short Invoke, so it becomes active after this
        // Start.
        Invoke("camOn", 0.002f);
        instance = this;
        Cash.text = PlayerPrefs.GetInt("cash") + " $";

        minuteCount = PlayerPrefs.GetInt("min");
        secondsCount = PlayerPrefs.GetInt("sec");

        // With the colour flag set, the colour goes to the shader property; otherwise it is
        // assigned to material.color.
        if (PlayerPrefs.GetInt("CarCheckColor" + CarSelectionSceneHandler.instance.ShowRoomCarIndex) == 1)
        {
            Body[PlayerPrefs.GetInt("car")].GetComponent<Renderer>().material.SetColor("Color_383CF04C", PlayerPrefsX.GetColor("color" + PlayerPrefs.GetInt("car")));

        }
        else
        {
            Body[PlayerPrefs.GetInt("car")].GetComponent<Renderer>().material.color = PlayerPrefsX.GetColor("color" + PlayerPrefs.GetInt("car"));

        }

        PlayerCars[PlayerPrefs.GetInt("car")].SetActive(true);

        // The same plate rule as the showroom: the plate shows only if it was bought and the car's
        // plate flag is 1.
        if (PlayerPrefs.GetInt("PlatePurchased" + PlayerPrefs.GetInt("plates")) == 1 && PlayerPrefs.GetInt("CarCheckPlate" + CarSelectionSceneHandler.instance.ShowRoomCarIndex) == 1)
        {
            PlayerCars[PlayerPrefs.GetInt("car")].transform.GetChild(1).GetChild(PlayerPrefs.GetInt("plates")).gameObject.SetActive(true);
        }

        // Each of the four wheel objects under child 0 has its own variants, and the saved
        // "wheels" index picks one in each.
        for (int i = 0; i <= 3; i++)
        {
            PlayerCars[PlayerPrefs.GetInt("car")].transform.GetChild(0).GetChild(i).GetChild(PlayerPrefs.GetInt("wheels")).gameObject.SetActive(true);
        }

        GoogleAnalyticsV4.instance.LogScreen("GamePlay");

        AdmobScript.BannerTL();
        AdViewTest.instance.Hidee();
    }
    void Update()
    {
        Timer();
    }

    public void retryButton()
    {
        loadingScreen.SetActive(true);
        StartCoroutine(LoadAsyncronously("Game"));
        Time.timeScale = 1;
    }

    public void Pause()
    {
        // A near-zero time scale rather than 0; UnPause and the steering-mode buttons set it back
        // to 1.
        Time.timeScale = 0.0001f;
        PausePanel.SetActive(true);
        AddsCalling.Pause();
    }

    public void UnPause()
    {
        Time.timeScale = 1f;
        PausePanel.SetActive(false);
    }

    public void Home()
    {
        Time.timeScale = 1;
        loadingScreen.SetActive(true);

        StartCoroutine(LoadAsyncronously("menu"));
    }

    /// <summary>
    /// The scene load does not finish within this call, so the prefs reset here is in place before
    /// the reloaded scene's Start reads "min" and "sec".
    /// </summary>
    public void SpwanAtFirstPoint()
    {
        loadingScreen.SetActive(true);
        StartCoroutine(LoadAsyncronously("Game"));

        Time.timeScale = 1;
        PlayerPrefs.SetInt("checkpoint", 0);
        CheckPointNbrText.text = PlayerPrefs.GetInt("checkpoint") + " / 10  Check Points";
        PlayerPrefs.SetInt("min", 0);
        PlayerPrefs.SetInt("sec", 0);
        minuteCount = PlayerPrefs.GetInt("min");
        secondsCount = PlayerPrefs.GetInt("sec");


        PlayerCars[PlayerPrefs.GetInt("car")].transform.position = CarConditioner.instance.CheckPoints[0].transform.GetChild(0).position;
        PlayerCars[PlayerPrefs.GetInt("car")].transform.rotation = CarConditioner.instance.CheckPoints[0].transform.GetChild(0).rotation;

    }

    /// <summary>
    /// Each steering-mode button also sets the time scale back to 1, so choosing a mode resumes
    /// from Pause.
    /// </summary>
    public void Steering()
    {
        Time.timeScale = 1;
        RCC_Settings.instance.useSteeringWheelForSteering = true;
        RCC_Settings.instance.useAccelerometerForSteering = false;
    }
    public void Accele()
    {
        Time.timeScale = 1;
        RCC_Settings.instance.useSteeringWheelForSteering = false;
        RCC_Settings.instance.useAccelerometerForSteering = true;
    }
    public void simple()
    {
        Time.timeScale = 1;
        RCC_Settings.instance.useSteeringWheelForSteering = false;
        RCC_Settings.instance.useAccelerometerForSteering = false;
    }

    public void Timer()
    {

        // Example: at 59.98 s, a frame of 0.03 s gives 60.01 s, so the minute count goes up and
        // seconds reset to 0, dropping the 0.01 s; the label truncates seconds to whole numbers.
        secondsCount += Time.deltaTime;
        timerText.text = minuteCount + " M  " + (int)secondsCount + " sec";
        if (secondsCount >= 60)
        {
            minuteCount++;
            secondsCount = 0;
        }

    }

    /// <summary>
    /// Shows the first four GetReady children one after another for 1.5 s each (6 s in all), then
    /// hides their parent and enables the start particles and the controls.
    /// </summary>
    public IEnumerator GetReady_()
    {
        GetReady.transform.GetChild(0).gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        GetReady.transform.GetChild(0).gameObject.SetActive(false);

        GetReady.transform.GetChild(1).gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        GetReady.transform.GetChild(1).gameObject.SetActive(false);

        GetReady.transform.GetChild(2).gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        GetReady.transform.GetChild(2).gameObject.SetActive(false);

        GetReady.transform.GetChild(3).gameObject.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        GetReady.transform.GetChild(3).parent.gameObject.SetActive(false);
        StartPartcals.SetActive(true);
        Controls.SetActive(true);
        yield return new WaitForSeconds(1.5f);
    }
    void camOn(){
        RCCCAM.SetActive(true);
    }

    IEnumerator LoadAsyncronously(string sceneName)
    {
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        while (!operation.isDone)
        {
            // The same scaling as the showroom loader: progress 0.9 is shown as 100%.
            float progress = Mathf.Clamp01(operation.progress / 0.9f);
            slider.value = progress;
            progressText.text = (progress * 100).ToString("00") + "%";
            yield return null;
        }
    }
}
