/*
 * Main menu controller that restores the saved mute choice on start and toggles sound through a
 * stored flag and the global listener volume. The play button resets time scale, shows the loading
 * panel and loads the next scene asynchronously, updating the slider and percentage text each
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour {

	public GameObject Loading,soundBtn,muteBtn;
	public Text ProgressText;
	public Slider slider;

	void Start()
	{
		// The Mute key stores 1 for muted and 2 for sound on. An unset key reads as 0, so neither
		// branch runs and the buttons keep their scene state.
		if (PlayerPrefs.GetInt ("Mute") == 1) {
			mute ();
		} else if (PlayerPrefs.GetInt ("Mute") == 2) {
			sound ();
		}
		
      
		///Banner Ads Calling
		AddsCalling.BannerAtTop();
      


		// Analytics
		GoogleAnalyticsV4.instance.LogScreen ("Main Menu");

		AdmobScript.Hidee();
		

    }

	public void PlayBtn()
	{
		Time.timeScale = 1;
		Loading.SetActive (true);

		StartCoroutine (LoadAsyncronously ("CarSelection"));
		///Ads Advices
		AddsCalling.Play();

    }
	public void ExitBtn()
	{
		Application.Quit ();
	}
	public void More()
	{
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Example+Studio");
	}
	public void RateUs()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.car.smash");
	}
	public void mute()
	{
		PlayerPrefs.SetInt ("Mute",1);

		soundBtn.SetActive (false);
		muteBtn.SetActive (true);

		AudioListener.volume = 0;
	}
	public void sound()

	{
		PlayerPrefs.SetInt ("Mute", 2);
		soundBtn.SetActive (true);
		muteBtn.SetActive (false);

		AudioListener.volume = 1;
	}


	IEnumerator LoadAsyncronously(string  sceneName)
	{
		AsyncOperation operation = SceneManager.LoadSceneAsync (sceneName);

		while (!operation.isDone) {
			// Async loading reports progress only up to 0.9 before activating the scene, so
			// dividing by 0.9 maps it to 0..1. For example, 0.45 shows as 50%.
			float progress = Mathf.Clamp01 (operation.progress / .9f);
			slider.value = progress;

			ProgressText.text = (progress * 100f).ToString ("00") + "%";

			yield return null;
		}

	}
}
