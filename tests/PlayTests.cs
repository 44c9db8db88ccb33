/*
 * Plays the GamePlay scene through host commands: scrolling backgrounds, finger movement from
 * touches, scoring and its milestones, hits, the game-over and pause menus, and sharing. Most
 * tests start with Play and then step frames, fire ScoreBoundary triggers or animation events,
 * checking positions, sprites, audio clips and saved prefs. The expected numbers form chains
 * across tests, such as a per-frame scroll of 0.21 that rises to 0.225 after ten points.
 */
using System.IO;
using System.Linq;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class PlayTests : HostTest
{
    /// <summary>
    /// At ten points one of these names appears as both the voiceover image sprite and the Canvas
    /// clip.
    /// </summary>
    private static readonly string[] voices = { "Nice", "Great", "Amazing" };

    [Fact]
    public void StartOfPlayLaysOutTheGameAndHoldsForTheFirstHint()
    {
        Run("click GameStart", "frames 1");
        Assert.Equal(9, Camera.main.orthographicSize);
        Assert.Equal(0.8f, Get<AudioSource>("Main Camera").volume);
        Assert.Equal(0.9375f, GameObject.Find("Bg1").transform.localScale.x, 4);
        Assert.Equal(0.9375f, GameObject.Find("Bg1").transform.localScale.y, 4);
        Assert.Equal(18, Position("Bg2").y - Position("Bg1").y, 4);
        Assert.Equal(12, GameObject.Find("Bg1").transform.childCount);
        Assert.Equal(12, GameObject.Find("Bg2").transform.childCount);
        Assert.Equal("0 blank blank", Digits("Score"));
        // Play is held before the hint is clicked, so Bg1 stays at -5.4 however many frames pass.
        Run("frames 10");
        Assert.Equal(-5.4f, Position("Bg1").y, 4);
        Run("click GameHint", "frames 1");
        Assert.True(Position("Bg1").y < -5.4f);

        // Reloading the scene shows no hint a second time, and scrolling starts at once.
        SceneManager.LoadScene("GamePlay");
        Run("frames 1");
        Assert.Null(GameObject.Find("GameHint"));
        Assert.True(Position("Bg1").y < -5.4f);
    }

    [Fact]
    public void BackgroundsScrollWrapAndShowFreshObstacles()
    {
        Play();
        Run("frames 1");
        // One frame moves Bg1 down 0.21, from -5.4 to -5.61.
        Assert.Equal(-5.61f, Position("Bg1").y, 4);
        // After these frames Bg1 has wrapped back above y 10, showing two obstacles.
        Run("frames 61");
        Assert.True(Position("Bg1").y > 10);
        Assert.Equal(2, ShownObstacles("Bg1"));
        // Thirty points raise the obstacle count to three for each background shown afresh, while
        // Bg1 keeps its two until it wraps again.
        Repeat(30, "trigger ScoreBoundary");
        Run("frames 100");
        Assert.Equal(3, ShownObstacles("Bg2"));
        Assert.Equal(2, ShownObstacles("Bg1"));
        Run("frames 60");
        Assert.Equal(3, ShownObstacles("Bg1"));
    }

    [Fact]
    public void TouchInTheLowerHalfMovesThatSidesFinger()
    {
        Play();
        // A touch at y 1500 moves neither finger; both stay at their rest x of ±4.68.
        Run("touch 100 1500", "frames 5");
        Assert.Equal(-4.68f, Position("LeftFinger").x, 4);
        Assert.Equal(4.68f, Position("RightFinger").x, 4);
        // A touch at y 300 moves only the finger on its side, right for x 900 and left for x 100,
        // in to ±3.6.
        Run("touch 900 300", "frames 5");
        Assert.Equal(3.6f, Position("RightFinger").x, 4);
        Assert.Equal(-4.68f, Position("LeftFinger").x, 4);
        Run("touch 100 300", "frames 5");
        Assert.Equal(-3.6f, Position("LeftFinger").x, 4);
        Assert.Equal(4.68f, Position("RightFinger").x, 4);
        // A bare "touch" releases the touch, and the finger returns to -4.68.
        Run("touch", "frames 5");
        Assert.Equal(-4.68f, Position("LeftFinger").x, 4);
    }

    [Fact]
    public void ScoringCountsAndMilestonesSpeedUpAndChangeThePlay()
    {
        Play();
        Run("trigger ScoreBoundary");
        Assert.Equal("1 blank blank", Digits("Score"));
        float before = Position("Bg1").y;
        Run("frames 1");
        // The per-frame scroll is 0.21 at one point and 0.225 at ten.
        Assert.Equal(0.21f, before - Position("Bg1").y, 4);
        Repeat(9, "trigger ScoreBoundary");
        before = Position("Bg1").y;
        Run("frames 1");
        Assert.Equal(0.225f, before - Position("Bg1").y, 4);
        Assert.Contains(Get<Image>("GameVoiceover").sprite.name, voices);
        Assert.Contains(Get<AudioSource>("Canvas").clip.name, voices);

        // Thirty-five points and 130 frames later, Bg2 and Bg3 carry the transition sprite and Bg1
        // the normal background.
        Repeat(25, "trigger ScoreBoundary");
        Run("frames 130");
        Assert.Equal(GameResources.TRANSITION, Sprite("Bg2"));
        Assert.Equal(GameResources.TRANSITION, Sprite("Bg3"));
        Assert.Equal(GameResources.BACKGROUND, Sprite("Bg1"));
        Assert.False(GameObject.Find("LeftFinger").transform.GetChild(0).gameObject.activeSelf);
        // Five more points, forty in all, show each finger's first child.
        Repeat(5, "trigger ScoreBoundary");
        Assert.True(GameObject.Find("LeftFinger").transform.GetChild(0).gameObject.activeSelf);
        Assert.True(GameObject.Find("RightFinger").transform.GetChild(0).gameObject.activeSelf);
    }

    private void HitAndShowGameOver(int score)
    {
        Repeat(score, "trigger ScoreBoundary");
        // The hit alone leaves the menu hidden; the GameOver animation event on the finger is what
        // opens it.
        Run("trigger LeftFinger", "event LeftFinger GameOver");
    }

    [Fact]
    public void AHitStopsPlayAndShowsTheGameOverMenu()
    {
        Play();
        Repeat(3, "trigger ScoreBoundary");
        float y = Position("Bg1").y;
        Run("trigger LeftFinger", "frames 5");
        // A hit stops the scroll at once, plays the "broken" clip and sets isDie.
        Assert.Equal(y, Position("Bg1").y);
        Assert.Equal("broken", Get<AudioSource>("LeftFinger").clip.name);
        Assert.True(Get<AudioSource>("LeftFinger").isPlaying);
        Assert.True(Get<Animator>("LeftFinger").GetBool("isDie"));
        Assert.False(Child("Canvas", "GameOver").activeSelf);

        Run("event LeftFinger GameOver");
        Assert.True(GameObject.Find("GameOver").activeSelf);
        Assert.Equal("3 blank blank", Digits("NowScore"));
        // The menu shows the previous best of 0, while the new score of 3 is already saved under
        // "Score".
        Assert.Equal("0 blank blank", Digits("HistoryScore"));
        AudioSource music = Get<AudioSource>("Main Camera");
        Assert.Equal("defeated", music.clip.name);
        Assert.False(music.loop);
        Assert.Equal(3, PlayerPrefs.GetInt("Score"));
    }

    [Fact]
    public void RestartFromTheMenuResetsAndPlaysOn()
    {
        Play();
        Run("touch 900 300", "frames 70");
        HitAndShowGameOver(2);
        // Restart plays a tick and disables QuitGame so the menu cannot be used twice.
        Run("touch", "click Restart");
        Assert.Equal("tick", Get<AudioSource>("Canvas").clip.name);
        Assert.False(Get<Toggle>("QuitGame").enabled);
        Run("frames 35");
        // The menu stays for about 35 frames and is gone two frames later, with the score,
        // obstacles, fingers, music and toggles all reset.
        Assert.NotNull(GameObject.Find("GameOver"));
        Run("frames 2");
        Assert.Equal("0 blank blank", Digits("Score"));
        Assert.Null(GameObject.Find("GameOver"));
        // At most two frames of 0.21 (0.42) have passed since the reset, hence the 0.43 margin.
        Assert.InRange(Position("Bg1").y, -5.4f - 0.43f, -5.4f);
        Assert.Equal(0, ShownObstacles("Bg1"));
        Assert.Equal(4.68f, Position("RightFinger").x, 4);
        AudioSource music = Get<AudioSource>("Main Camera");
        Assert.True(music.clip.name == "bgm" && music.loop && music.isPlaying);
        foreach (string finger in new[] { "LeftFinger", "RightFinger" })
        {
            Assert.False(Get<Animator>(finger).GetBool("isDie"));
            Assert.True(Get<Animator>(finger).enabled);
        }
        Assert.True(Get<Toggle>("QuitGame").enabled && Get<Toggle>("Restart").enabled && !Get<Toggle>("Restart").isOn);
        float y = Position("Bg1").y;
        Run("frames 1");
        Assert.True(Position("Bg1").y < y);
    }

    [Fact]
    public void PauseStopsPlayUntilTheMenuClosesAfterBackToGame()
    {
        Play();
        Run("down Pause");
        Assert.True(Get<Animator>("GamePause").GetBool("isPause"));
        Assert.Equal(GameResources.PAUSEMENU, Get<Image>("Pause").sprite.name);
        float y = Position("Bg1").y;
        // BackGame disables all three pause toggles, so the QuitScene click that follows does
        // nothing and GameManager stays.
        Run("click BackGame");
        Assert.False(Get<Toggle>("QuitScene").enabled || Get<Toggle>("PauseQuitGame").enabled || Get<Toggle>("BackGame").enabled);
        Run("click QuitScene", "frames 40");
        Assert.False(Get<Animator>("GamePause").GetBool("isPause"));
        Assert.NotNull(GameObject.Find("GameManager"));
        Assert.Equal(y, Position("Bg1").y);

        // Play resumes only on the AnimatorClose event, which also restores the "Pause" sprite and
        // re-enables the toggles with BackGame off.
        Run("event GamePause AnimatorClose", "frames 1");
        Assert.True(Position("Bg1").y < y);
        Assert.Equal("Pause", Get<Image>("Pause").sprite.name);
        Assert.True(Get<Toggle>("QuitScene").enabled && Get<Toggle>("BackGame").enabled && !Get<Toggle>("BackGame").isOn);

        // Sending the host to the background and firing the PauseEven event each pause play the
        // same way as the Pause button.
        foreach (string pause in new[] { "background", "event GamePause PauseEven" })
        {
            Run(pause);
            Assert.True(Get<Animator>("GamePause").GetBool("isPause"));
            y = Position("Bg1").y;
            Run("frames 5");
            Assert.Equal(y, Position("Bg1").y);
            Run("click BackGame", "frames 40", "event GamePause AnimatorClose");
        }
    }

    [Fact]
    public void MenusGoBackToTheTitleOrQuit()
    {
        Play();
        // QuitScene from the pause menu and QuitGame from the game-over menu both return to the
        // title after 40 frames; PauseQuitGame quits the host.
        Run("down Pause", "click QuitScene", "frames 40");
        Assert.NotNull(GameObject.Find("GameStartManager"));
        Run("click GameStart", "frames 1");
        HitAndShowGameOver(1);
        Run("click QuitGame", "frames 40");
        Assert.NotNull(GameObject.Find("GameStartManager"));
        Run("click GameStart", "frames 1", "down Pause", "click PauseQuitGame", "frames 40");
        Assert.True(host.Quit);
    }

    [Fact]
    public void SharingWritesAScreenshotAndHandsItToTheSdk()
    {
        Play();
        string screenshot = dataPath + "/Screenshot.png";
        foreach (PlatformType platform in new[] { PlatformType.WeChat, PlatformType.WeChatMoments })
        {
            File.Delete(screenshot);
            // The WeChat button is named "WeCat" in the scene.
            Run(platform == PlatformType.WeChat ? "click WeCat" : "click WeChatMoments");
            // The first four bytes are the PNG file signature, showing a real screenshot was
            // written to the data folder.
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(screenshot).Take(4));
            ShareSDK sdk = Get<ShareSDK>("GameManager");
            // The ShareSDK component on GameManager records the platform and image path it was
            // handed.
            Assert.Equal(platform, sdk.sharedPlatform);
            Assert.Equal(screenshot, sdk.sharedImagePath);
        }
    }

    [Fact]
    public void SignatureCheckRefusesOnThisDevice()
    {
        // On the host the check returns false.
        Assert.False(SignaVerify.MD5());
    }
}
