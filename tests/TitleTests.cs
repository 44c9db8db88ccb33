/*
 * Covers the title scene: the centred best score, the options panel, the music volume slider and
 * sound-effects switch with their saved prefs, and the Start and Quit buttons. ShowTitleWithBest
 * saves a best score and reloads the title so that the score is drawn from prefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TitleTests : HostTest
{
    private void ShowTitleWithBest(int best)
    {
        PlayerPrefs.SetInt("Score", best);
        SceneManager.LoadScene("GameStart");
        Run("frames 1");
    }

    [Fact]
    public void BestScoreIsDrawnCentred()
    {
        ShowTitleWithBest(7);
        // A single digit sits in the middle slot, with both outer slots empty.
        Assert.Equal("none 7 none", Digits("HistoryScore"));
    }

    [Fact]
    public void OptionsAndCloseOpenAndCloseThePanel()
    {
        Run("click Options");
        Assert.True(Get<Animator>("OptionsManager").GetBool("open"));
        Run("click Close");
        Assert.False(Get<Animator>("OptionsManager").GetBool("open"));
    }

    [Fact]
    public void FirstLaunchStoresMusicVolumeAndDragSavesIt()
    {
        // On a first launch the music volume is 1 and is already saved under "BGM".
        Assert.Equal(1, Get<Slider>("BGMVolume").value);
        Assert.Equal(1, PlayerPrefs.GetFloat("BGM"));
        Run("slide BGMVolume 0.25");
        Assert.Equal(0.25f, PlayerPrefs.GetFloat("BGM"));
    }

    [Fact]
    public void SoundEffectsSwitchFlipsAndSaves()
    {
        Run("click SoundEffectsSwitch");
        // Each click flips the effects slider between 0 and 1 and saves the new value.
        Assert.Equal(0, Get<Slider>("SoundEffects").value);
        Assert.Equal(0, PlayerPrefs.GetFloat("SoundEffects"));
        Run("click SoundEffectsSwitch");
        Assert.Equal(1, PlayerPrefs.GetFloat("SoundEffects"));
    }

    [Fact]
    public void GameStartLoadsPlayAndQuitQuits()
    {
        Run("click GameStart", "frames 1");
        Assert.NotNull(GameObject.Find("GameManager"));
        SceneManager.LoadScene("GameStart");
        // Quit sets the host's Quit flag.
        Run("frames 1", "click Quit");
        Assert.True(host.Quit);
    }
}
