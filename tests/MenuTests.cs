/*
 * Checks the main menu's start state and its buttons: each test opens a fresh menu through
 * Play.New, drives it with Play.Do, then reads scene objects, AudioListener and PlayerPrefs, or
 * the console text those calls return.
 */
using UnityEngine;
using Xunit;
using static Play;

public class MenuTests
{
    /// <summary>
    /// Mute 1 hides the sound button and sets volume 0, and 2 shows it with volume 1. Mute 0 writes
    /// no key, so the 0.5 volume from setup is left unchanged and the sound button is still shown.
    /// </summary>
    [Theory]
    [InlineData(1, false, 0f)]
    [InlineData(2, true, 1f)]
    [InlineData(0, true, 0.5f)]
    public void MenuOpensWithSavedSoundAdsAndAnalytics(int mute, bool soundShown, float volume)
    {
        string log = New(false, () =>
        {
            AudioListener.volume = 0.5f;
            if (mute > 0)
                PlayerPrefs.SetInt("Mute", mute);
        });
        Menu menu = Object.FindObjectOfType<Menu>();
        Assert.Equal(soundShown, menu.soundBtn.activeSelf);
        Assert.Equal(!soundShown, menu.muteBtn.activeSelf);
        Assert.Equal(volume, AudioListener.volume);
        // The ad and analytics lines must appear in this exact order with nothing printed between
        // them.
        Assert.Contains("Ad: banner at top\nAnalytics: screen \"Main Menu\"\nAd: AdMob banner hidden", log);
    }

    [Fact]
    public void SoundOnOffIsSavedForTheNextMenu()
    {
        New();
        Do("click mute");
        Assert.Equal((0f, 1), (AudioListener.volume, PlayerPrefs.GetInt("Mute")));
        Do("click sound");
        Assert.Equal((1f, 2), (AudioListener.volume, PlayerPrefs.GetInt("Mute")));
        // Going to the showroom and back builds a new Menu, so the last assertion checks that it
        // reads the saved mute value of 1.
        Do("click mute", "click PlayBtn", "wait 0.2", "click BBtn", "wait 0.2");
        Menu menu = Object.FindObjectOfType<Menu>();
        Assert.True(menu.muteBtn.activeSelf && !menu.soundBtn.activeSelf);
    }

    [Fact]
    public void PlayShowsLoadingThenTheShowroom()
    {
        New();
        Menu menu = Object.FindObjectOfType<Menu>();
        Assert.Contains("Ad: interstitial (play)", Do("click PlayBtn"));
        Assert.True(menu.Loading.activeSelf);
        // At 0.04 s into loading, the percentage text and slider both show one third. By 0.14 s
        // the showroom scene exists.
        Do("wait 0.04");
        Assert.Equal("33%", menu.ProgressText.text);
        Assert.Equal(1 / 3f, menu.slider.value, 3);
        Do("wait 0.1");
        Assert.True(Object.FindObjectOfType<CarSelectionSceneHandler>());
    }

    [Fact]
    public void MoreGamesAndRateUsOpenTheStore()
    {
        New();
        Assert.Contains("Open URL: https://play.google.com/store/apps/developer?id=", Do("click More"));
        Assert.Contains("Open URL: https://play.google.com/store/apps/details?id=", Do("click RateUs"));
    }

    [Fact]
    public void ExitEndsTheGame()
    {
        New();
        Do("click ExitBtn");
        Assert.True(Application.hasQuit);
    }
}
