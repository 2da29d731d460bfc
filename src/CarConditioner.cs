/*
 * Runs a player's run along a chain of checkpoints and drives the UI held on GamePlay.instance.
 * Progress, elapsed time and cash are stored in PlayerPrefs. Start restores the saved checkpoint
 * and, past the first one, places the selected car there. Update casts a ray downward; three
 * seconds without hitting track fails the level. OnTriggerEnter handles checkpoint, nos, time,
 * glass and slow-motion triggers, and Invoke schedules the later clean-up of effects and panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CarConditioner : MonoBehaviour
{
    /// <summary>
    /// Static reference assigned in Start; it is null until some instance's Start has run.
    /// </summary>
    public static CarConditioner instance;
    /// <summary>
    /// Ordered checkpoints. The entry at CheckPointNbr is the one currently enabled, and
    /// RewardMoney[n-1] is paid when CheckPointNbr is n.
    /// </summary>
    public GameObject[] CheckPoints;
    public int CheckPointNbr;
    public int CashAniInt;
    public bool CoinAni_;
    public GameObject Cam;
    public GameObject RCC_CAM;
    public bool Failed;
    public bool InAir;
    public LayerMask layermask;
    /// <summary>
    /// Length of the downward ground ray, in world units.
    /// </summary>
    public float DisToGround = 1f;
    /// <summary>
    /// Seconds spent off track. It resets to 0 on every track hit, and the level fails at 3.
    /// </summary>
    public float TimerGround;
    GamePlay gamePlay;
    /// <summary>
    /// Cash lives in PlayerPrefs under "cash" and defaults to 100 when the key is absent, so every
    /// read and write goes to storage.
    /// </summary>
    private int PlayerCash
    {
        get
        {

            return PlayerPrefs.GetInt("cash", 100);
        }
        set
        {
            PlayerPrefs.SetInt("cash", value);
        }
    }
    private void Start()
    {
        instance = this;
        // GamePlay.instance must already be assigned here, since every UI reference below goes
        // through it.
        gamePlay = GamePlay.instance;

        gamePlay.CheckPointNbrText.text = PlayerPrefs.GetInt("checkpoint") + " / 10" + "  Check Points";
        // The saved checkpoint (0 if none) picks which trigger is enabled, so it must be below
        // CheckPoints.Length.
        CheckPointNbr = PlayerPrefs.GetInt("checkpoint");
        CheckPoints[CheckPointNbr].SetActive(true);
        // When resuming past the start, the countdown is skipped, the respawn UI is shown, and the
        // car chosen by the "car" key is moved to the checkpoint's first child transform.
        if (CheckPointNbr >= 1)
        {
            gamePlay.GetReady.transform.GetChild(3).parent.gameObject.SetActive(false);
            gamePlay.RewpanAtText.transform.parent.gameObject.SetActive(true);
            gamePlay.RetryBtn.SetActive(false);
            gamePlay.RetryBtn1.SetActive(true);
            gamePlay.Controls.SetActive(true);
            gamePlay.PlayerCars[PlayerPrefs.GetInt("car")].transform.SetPositionAndRotation(CheckPoints[CheckPointNbr].transform.GetChild(0).position, CheckPoints[CheckPointNbr].transform.GetChild(0).rotation);
        }
        if (CheckPointNbr == 0)
        {
            gamePlay.RetryBtn.SetActive(true);
            gamePlay.RetryBtn1.SetActive(false);
            gamePlay.RewpanAtText.transform.parent.gameObject.SetActive(false);
            // On a fresh run, GamePlay's get-ready coroutine starts instead.
            StartCoroutine(gamePlay.GetReady_());
        }

    }
    private void Update()
    {

        // CoinAni_ is set when a checkpoint is reached and cleared one second later by CoinAniOff.
        if (CoinAni_)
        {
            CoinAni();
        }
        if (!Failed)
        {
            RaycastHit hit;
            // The car counts as grounded only if a ray of DisToGround within layermask hits an
            // object on the "track" layer. Any other layer, or no hit, counts as airborne.
            bool hasHit = Physics.Raycast(transform.position, Vector3.down, out hit, DisToGround, layermask);
            if (!hasHit || hit.transform.gameObject.layer != LayerMask.NameToLayer("track"))
            {
                InAir = true;
            }
            else if (hit.transform.gameObject.layer == LayerMask.NameToLayer("track"))
            {
                InAir = false;
                TimerGround = 0;
            }
        }
        if (InAir && !Failed)
        {
            // At 60 fps this adds about 0.0167 per frame, so 180 airborne frames reach the
            // 3-second limit.
            TimerGround += Time.deltaTime;
        }
        // On failure, car child 2 is enabled, child 3 is disabled and the RCC camera is pointed at
        // child 2. Broken glass is shown, and FailedPanel opens 3.5 s later. Failed is set at the
        // end, so this block runs only once.
        if (InAir && TimerGround >= 3f && !Failed)
        {
            Debug.Log("failed");
            gamePlay.PlayerCars[PlayerPrefs.GetInt("car")].transform.GetChild(2).gameObject.SetActive(true);
            gamePlay.PlayerCars[PlayerPrefs.GetInt("car")].transform.GetChild(3).gameObject.SetActive(false);
            RCC_Camera.instance.playerCar = gamePlay.PlayerCars[PlayerPrefs.GetInt("car")].transform.GetChild(2);
            RCC_Camera.instance.GetPlayerCar();
            Debug.Log("failed");
            gamePlay.BrokenGalss.SetActive(true);
            GamePlay.instance.RCCCAM.transform.GetChild(2).gameObject.SetActive(false);
            // Invoke finds the method by name, so renaming failed_oye would silently stop the
            // panel from opening.
            Invoke("failed_oye", 3.5f);
            AddsCalling.LevelFailed();
            GoogleAnalyticsV4.instance.LogScreen("Level Failed Before CheckPoint : " + (PlayerPrefs.GetInt("checkpoint") + 1));
            Failed = true;
        }
    }
    public void failed_oye()
    {
        gamePlay.FailedPanel.SetActive(true);
    }

    private void OnTriggerEnter(Collider other)
    {
        // Triggers are told apart by GameObject name alone.
        if (other.gameObject.name == "checkpoint")
        {
            // At the last checkpoint the run ends two seconds later instead of advancing.
            if (CheckPointNbr == CheckPoints.Length - 1)
            {
                other.gameObject.SetActive(false);
                Invoke("gameComplete", 2);
                gamePlay.RewpanAtText.transform.parent.gameObject.SetActive(false);
                gamePlay.RetryBtn.SetActive(true);
                gamePlay.RetryBtn1.SetActive(false);
            }
            else if (CheckPointNbr < CheckPoints.Length)
            {

                // This hides the reached checkpoint, enables the next one and saves its index, so
                // a restart resumes there.
                other.gameObject.SetActive(false);
                CheckPointNbr += 1;
                CheckPoints[CheckPointNbr].SetActive(true);
                gamePlay.RewpanAtText.transform.parent.gameObject.SetActive(true);
                gamePlay.RetryBtn.SetActive(false);
                gamePlay.RetryBtn1.SetActive(true);
                PlayerPrefs.SetInt("checkpoint", CheckPointNbr);
            }
            // Both branches then refill NOS, pay the reward for CheckPointNbr, play the coin and
            // particle effects and save the elapsed minutes and seconds. For example, advancing to
            // index 3 pays RewardMoney[2].
            gamePlay.CheckPointNbrText.text =  CheckPointNbr + " / 10"+ "  Check Points";
            gamePlay.NosFillBtn.fillAmount = 1f;
            AddCash(gamePlay.RewardMoney[CheckPointNbr - 1]);
            RCC_CAM.transform.GetChild(1).gameObject.SetActive(true);
            CoinAni_ = true;
            Invoke("CoinAniOff", 1f);

            Invoke("CompleteParticalEff", 2f);
            PlayerPrefs.SetInt("sec", (int)gamePlay.secondsCount);
            PlayerPrefs.SetInt("min", (int)gamePlay.minuteCount);

        }
        if (other.gameObject.name == "nos")
        {
            other.gameObject.GetComponent<AudioSource>().Play();
            // Each nos pickup adds 0.5 to the button's fill.
            gamePlay.NosFillBtn.fillAmount = gamePlay.NosFillBtn.fillAmount + .5f;
            other.gameObject.transform.GetChild(1).gameObject.SetActive(true);
            gamePlay.NOSCanvesObj.SetActive(true);
            Invoke("nosObjOff", 1.5f);
            other.gameObject.transform.GetChild(0).gameObject.SetActive(false);
        }
        // This runs for every trigger, not just nos, so the NOS button's interactable state
        // follows the fill after any contact.
        if (gamePlay.NosFillBtn.fillAmount > 0)
        {
            gamePlay.NosBtn.GetComponent<Button>().interactable = true;
        }
        else
        {
            gamePlay.NosBtn.GetComponent<Button>().interactable = false;
        }
        if (other.gameObject.name == "time")
        {
            other.gameObject.GetComponent<AudioSource>().Play();
            // A time pickup takes 10 off the seconds counter, so 42 becomes 32.
            gamePlay.secondsCount -= 10;
            other.gameObject.transform.GetChild(1).gameObject.SetActive(true);
            gamePlay.TimeCanvasObj.SetActive(true);
            Invoke("TimeObjOff", 1.5f);
            other.gameObject.transform.GetChild(0).gameObject.SetActive(false);

        }
        if (other.gameObject.name == "Glass")
        {
            other.gameObject.GetComponent<AudioSource>().Play();
            // Every child piece's Rigidbody is switched from kinematic to simulated so the glass
            // falls apart; each child needs a Rigidbody.
            for (int i = 0; i <= other.gameObject.transform.childCount - 1; i++)
            {
                other.gameObject.transform.GetChild(i).gameObject.GetComponent<Rigidbody>().isKinematic = false;
            }
        }
        if (other.gameObject.name == "slowmo")
        {
            // Each slowmo trigger halves game speed and swaps the RCC camera for its own entry in
            // Cams. Invoke delays use scaled time, so at 0.5 the 2-second SlowMoOff arrives after
            // about 4 real seconds.
            Time.timeScale = 0.5f;
            Invoke("SlowMoOff", 2);
            gamePlay.Cams[0].SetActive(true);
            RCC_CAM.SetActive(false);
        }
        if (other.gameObject.name == "slowmo1")
        {
            Time.timeScale = 0.5f;
            Invoke("SlowMoOff", 2);
            gamePlay.Cams[1].SetActive(true);
            RCC_CAM.SetActive(false);
        }
        if (other.gameObject.name == "slowmo2")
        {
            Time.timeScale = 0.5f;
            Invoke("SlowMoOff", 2);
            gamePlay.Cams[2].SetActive(true);
            RCC_CAM.SetActive(false);
        }
        if (other.gameObject.name == "slowmo3")
        {
            Time.timeScale = 0.5f;
            Invoke("SlowMoOff", 2);
            gamePlay.Cams[3].SetActive(true);
            RCC_CAM.SetActive(false);
        }
        if (other.gameObject.name == "slowmo4")
        {
            Time.timeScale = 0.5f;
            Invoke("SlowMoOff", 2);
            gamePlay.Cams[4].SetActive(true);
            RCC_CAM.SetActive(false);
        }
    }
    /// <summary>
    /// This freezes time and resets the saved checkpoint and time, so the next run starts from the
    /// beginning.
    /// </summary>
    public void gameComplete()
    {
        gamePlay.GameCompletePanel.SetActive(true);
        Time.timeScale = 0;
        PlayerPrefs.SetInt("checkpoint", 0);
        gamePlay.GameCompleteText.text = " You Completed the game in " + gamePlay.minuteCount + " M  " + (int)gamePlay.secondsCount + " sec";
        PlayerPrefs.SetInt("min", 0);
        PlayerPrefs.SetInt("sec", 0);
        AddsCalling.LevelCompleted();
        GoogleAnalyticsV4.instance.LogScreen("Game Completed");
    }
    /// <summary>
    /// All five cutscene cameras are turned off whichever one fired, so Cams needs at least five
    /// entries.
    /// </summary>
    void SlowMoOff()
    {
        RCC_CAM.SetActive(true);
        gamePlay.Cams[0].SetActive(false);
        gamePlay.Cams[1].SetActive(false);
        gamePlay.Cams[2].SetActive(false);
        gamePlay.Cams[3].SetActive(false);
        gamePlay.Cams[4].SetActive(false);
        Time.timeScale = 1;
    }
    /// <summary>
    /// Coins 0–4 are returned to their CoinsBackPos transforms and hidden, ready for the next
    /// animation.
    /// </summary>
    void CoinAniOff()
    {
        CoinAni_ = false;
        for (int i = 0; i <= 4; i++)
        {
            gamePlay.Coins[i].transform.SetPositionAndRotation(gamePlay.CoinsBackPos[i].transform.position, gamePlay.CoinsBackPos[i].transform.rotation);
            gamePlay.Coins[i].gameObject.SetActive(false);
        }

    }
    public void CoinAni()
    {
        for (int i = 0; i <= 4; i++)
        {
            // A factor of 1.5*deltaTime moves each coin a share of its remaining distance toward
            // the Cash label, about 2.5% per frame at 60 fps, so it eases in and never quite
            // arrives.
            gamePlay.Coins[i].transform.position = Vector3.Lerp(gamePlay.Coins[i].transform.position, gamePlay.Cash.transform.position, 1.5f * Time.deltaTime);
            gamePlay.Coins[i].gameObject.SetActive(true);
        }
    }
    public void CompleteParticalEff()
    {
        RCC_CAM.transform.GetChild(1).gameObject.SetActive(false);

    }
    public void AddCash(int reward)
    {
        StartCoroutine(addCash(reward));
    }
    public void nosObjOff()
    {
        gamePlay.NOSCanvesObj.SetActive(false);

    }
    public void TimeObjOff()
    {
        gamePlay.TimeCanvasObj.SetActive(false);

    }
    /// <summary>
    /// Cash counts up one step per frame: 5 at a time while more than 5 remain, then 1 at a time. A
    /// reward of 12 pays 5, 5, 1, 1 over four frames. A reward of zero or less pays nothing. Every
    /// step writes PlayerPrefs and refreshes the label.
    /// </summary>
    IEnumerator addCash(int reward)
    {
        while (reward > 0)
        {
            yield return null;
            if (reward > 5)
            {
                PlayerCash += 5;
                reward -= 5;
            }
            else
            {
                PlayerCash += 1;
                reward--;
            }
            gamePlay.Cash.text = PlayerCash.ToString();
        }
    }
}
