/*
 * Checks rules the other tests leave out. It covers how the best score is laid out in its three
 * digit slots and kept only when it rises, the 999 cap on the score display, which background gets
 * the transition sprite, and what the sound-effects switch silences. Each test sets prefs or
 * plays, then reads the scene back.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Scoring, display, background and sound rules that the title and play tests do not reach.
public class RuleTests : HostTest
{
    [Fact]
    public void CentredDigitsAndTheBestScoreOnlyRising()
    {
        PlayerPrefs.SetInt("Score", 42);
        SceneManager.LoadScene("GameStart");
        Run("frames 1");
        // Two digits leave the first slot empty, and the tens and units sit at x -38 and 0.
        Assert.Equal("none 4 2", Digits("HistoryScore"));
        Assert.Equal(-38, GameObject.Find("HistoryScore").transform.GetChild(1).localPosition.x);
        Assert.Equal(0, GameObject.Find("HistoryScore").transform.GetChild(2).localPosition.x);

        PlayerDate.PlayerDataSava.SetHistoryScore(123);
        // A lower score than the saved best is not kept, so 123 stays after 99.
        PlayerDate.PlayerDataSava.SetHistoryScore(99);
        SceneManager.LoadScene("GameStart");
        Run("frames 1");
        Assert.Equal("1 2 3", Digits("HistoryScore"));
        Assert.Equal(123, PlayerPrefs.GetInt("Score"));
    }

    [Fact]
    public void ScoreDisplayStopsAt999WhileTheCountGoesOn()
    {
        Play();
        Repeat(1000, "trigger ScoreBoundary");
        // The display caps at "9 9 9", but the saved best is the full 1000.
        Assert.Equal("9 9 9", Digits("Score"));
        Run("trigger RightFinger", "event RightFinger GameOver");
        Assert.Equal("9 9 9", Digits("NowScore"));
        Assert.Equal(1000, PlayerPrefs.GetInt("Score"));
    }

    [Fact]
    public void TransitionGoesToTheBackgroundFartherFromTheOrigin()
    {
        Play();
        // Seventy extra frames before the same 35 points and 140 frames put the transition sprite
        // on Bg1 instead of Bg2.
        Run("frames 70");
        Repeat(35, "trigger ScoreBoundary");
        Run("frames 140");
        Assert.Equal(GameResources.TRANSITION, Sprite("Bg1"));
        Assert.Equal(GameResources.BACKGROUND, Sprite("Bg2"));
    }

    [Fact]
    public void EffectsOffSilencesVoiceHitAndClicks()
    {
        Run("click SoundEffectsSwitch");
        Play();
        Repeat(10, "trigger ScoreBoundary");
        // With effects off the voiceover image still changes, but no clip is set on Canvas, on the
        // hit finger or by Restart's tick.
        Assert.NotNull(Get<UnityEngine.UI.Image>("GameVoiceover").sprite);
        Assert.Null(Get<AudioSource>("Canvas").clip);
        Run("trigger LeftFinger", "event LeftFinger GameOver", "click Restart");
        Assert.Null(Get<AudioSource>("LeftFinger").clip);
        Assert.Null(Get<AudioSource>("Canvas").clip);
    }
}
