/*
 * Runs the in-game UI: score digits, pause and game-over panels, voiceover popups, the first-run
 * hint and WeChat sharing through ShareSDK. Init finds every UI object by name and registers
 * pointer and toggle listeners; it needs GameManager.GameResources already set. Each menu toggle
 * handler ignores the off event, disables all menu toggles with ToggleEnabled and asks GameManager
 * for a delayed action, which calls back into a public method here. For restart and
 * return-to-game, that callback calls ToggleEnabled again to restore them. Scores are drawn into
 * Image arrays through GameManager.ScoreNumbersChange.
 */
using System.Collections;
using System.Collections.Generic;
using cn.sharesdk.unity3d;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : BaseManager
{
    public UIManager(GameManager gameManager) : base(gameManager)
    {
          
    }

    #region 属性: 
    private GameObject GameOverObj; //游戏结束、游戏暂停、辅助制作、游戏暂停按钮;
    private GameObject GamePauseObj;
    private GameObject GameVoiceoverObj;
    private GameObject GameHintObj;
    private GameObject GamePauseBtnObj;
    private Sprite offPause;
    private Toggle toggleBackGame;  //筛子开关
    private Toggle toggleBackStart; //退据游戏开关;
    private Toggle toggleQuitGame;  //退出游戏开关;
    private Toggle toggleRestart;   //重新开始开关;
    private Toggle toggleDevelopQuitGame;   //返回标题开关;
    private Animator gameOverAnimator;  //游戏结束动画器
    private UnityEngine.Object[] voiceoverSprite;   //语音框
    private const string curr= "桌号:";
    private int currentScore;           //当前得分
    private const int MAXSCORE = 999;       //最大值;
    private const int MINSCORE = 0;         //最小值;
    private Animator voiceoverAnimator;     //语音提示;
    private List<Toggle> toggleList = new List<Toggle>();   //开关集合，方便筛选;
    private Image[] showCurrScoreImages;    //当前得分显示图片数组;
    private Image[] showNowScoreImages;     //当前得分显示图片数组;
    private Image[] showMaxScoreImages;     //最高得分显示图片数组;
    private AudioSource currentAudioSource; //当前音源;
    private Canvas uiCanvas;    //UI画布;
    public int GameCurrentScore    //获取游戏当前分数;
    {
        get { return currentScore; }
    }
    
    private GameObject fryingTable; //转锅画面
    private Sprite fryingTableSprite;//转锅图片
    #endregion
    

    #region 方法:
    private ShareSDK shareSDK;
    /// <summary>
    /// Blocks a second share while one is open: set by a share tap, cleared by a success, fail or
    /// cancel result and by GameOver.
    /// </summary>
    private bool isShareMark;
    //初始化
    public void Init()
    {      
        //SDK基础初始化;
        ShareInit();
        //获取游戏物体;     
        voiceoverSprite = gameManager.GameResources.ButtonVoiceovers;
        // GameObject.Find returns only active objects, so every panel looked up below must be
        // active when Init runs; GameOverObj is hidden only after its lookup and Animator fetch.
        fryingTableSprite = gameManager.GameResources.ChangeSprite(GameResources.PAUSEMENU);//转锅图片
        uiCanvas = GameObject.Find("Canvas").GetComponent<Canvas>();
        showCurrScoreImages = GameObject.Find("Score").GetComponentsInChildren<Image>();
        showNowScoreImages = GameObject.Find("NowScore").GetComponentsInChildren<Image>();
        showMaxScoreImages = GameObject.Find("HistoryScore").GetComponentsInChildren<Image>();
        GamePauseBtnObj = GameObject.Find("Pause");
        GameOverObj = GameObject.Find("GameOver");
        GamePauseObj = GameObject.Find("GamePause");
        GameVoiceoverObj = GameObject.Find("GameVoiceover");
        GameHintObj = GameObject.Find("GameHint");
        fryingTable = GameObject.Find("OverMenu");
        toggleBackGame = GameObject.Find("BackGame").GetComponent<Toggle>();
        toggleBackStart = GameObject.Find("QuitScene").GetComponent<Toggle>();
        toggleQuitGame = GameObject.Find("PauseQuitGame").GetComponent<Toggle>();
        // Kept so BackGame can restore the pause button's image after GamePause swaps it.
        offPause = GamePauseBtnObj.GetComponent<Image>().sprite;//原本游戏暂停图标;

        //注册事件;
        EventTriggerListener.Get(GamePauseBtnObj).onDown = GamePause;
        EventTriggerListener.Get(GameObject.Find("WeCat")).onClick = WeChat;
        EventTriggerListener.Get(GameObject.Find("WeChatMoments")).onClick = WeChatMoments;
        toggleBackGame.onValueChanged.AddListener(BackGame);
        toggleBackStart.onValueChanged.AddListener(BackGameStart);
        toggleQuitGame.onValueChanged.AddListener(QuitGame);
        //添加开关进入列表
        toggleList.Add(toggleBackGame);
        toggleList.Add(toggleBackStart);
        toggleList.Add(toggleQuitGame);

        gameOverAnimator = GameOverObj.GetComponent<Animator>();
        voiceoverAnimator = GameVoiceoverObj.GetComponent<Animator>();
        currentScore = MINSCORE;
        // Resets the in-game digits to 0 with spacing 1, matching AddScore.
        gameManager.ScoreNumbersChange(MINSCORE, showCurrScoreImages,1);
        GameOverObj.SetActive(false);
        //重新开始、返回标题按钮事件
        toggleRestart = GameObject.Find("Restart").GetComponent<Toggle>();
        toggleRestart.onValueChanged.AddListener(GameRestart);
        toggleDevelopQuitGame = GameObject.Find("QuitGame").GetComponent<Toggle>();
        toggleDevelopQuitGame.onValueChanged.AddListener(QuitScene);
        toggleList.Add(toggleRestart);
        toggleList.Add(toggleDevelopQuitGame);
        //引导页初始化
        if (PlayerDate.PlayerDataSava.HasKey("First"))
        {
            GameHintObj.SetActive(false);
        }
        else
        {
            EventTriggerListener.Get(GameHintObj).onClick = GameHint;
            PlayerDate.PlayerDataSava.SetFristGame();
            gameManager.GameStop(true);
        }
    }
    //音频调取类
    public override void SourcePlay(AudioClip audioClip)
    {
        // The Canvas AudioSource is fetched once; each call swaps its clip, so a new sound cuts
        // off the previous one.
        if (currentAudioSource == null)
        {
            currentAudioSource = uiCanvas.GetComponent<AudioSource>();
        }
        currentAudioSource.clip = audioClip;
        currentAudioSource.Play();
    }
    //显示游戏得分;
    private void ShowMaxScore()
    {
        //最高分显示;
        gameManager.ScoreNumbersChange(PlayerDate.PlayerDataSava.HistoryScore,showMaxScoreImages);
        //当前得分显示;
        if(currentScore < MAXSCORE)
        {
            // Scores of 999 or more are shown as 999, e.g. 1200 appears as 999.
            gameManager.ScoreNumbersChange(currentScore, showNowScoreImages);
        }
        else
        {
            gameManager.ScoreNumbersChange(MAXSCORE, showNowScoreImages);
        }
        // The stored best was drawn before this call receives the current score, so the panel
        // shows the value from before this round.
        PlayerDate.PlayerDataSava.SetHistoryScore(currentScore);
    }
    //加分
    public int AddScore()
    {
        // The count keeps rising past 999 while the display stops at 999; the raw value goes back
        // to GameManager.AddScore.
        currentScore++;
        if(currentScore <= MAXSCORE)      //得分越界;
            gameManager.ScoreNumbersChange(currentScore, showCurrScoreImages, 1);
        return currentScore;
    }
    //界面音效出现
    public void GameVoiceoverShow()
    {
        // Picks a random voiceover sprite; Play at normalized time 0 restarts the state even if it
        // is still running. An empty Voiceover folder makes index 0 out of range.
        GameVoiceoverObj.GetComponent<Image>().sprite = 
            voiceoverSprite[UnityEngine.Random.Range(0, voiceoverSprite.Length)] as Sprite;
        voiceoverAnimator.Play("Voiceover",0,0);
    }
    //游戏结束
    public void GameOver()
    {
        ShowMaxScore();
        GameOverObj.SetActive(true);
        
        gameOverAnimator.Play("GameOver", 0, 0);
        // Re-arms sharing for the game-over screen.
        isShareMark = false;
    }
    //游戏重新开始
    private void GameRestart(bool isOn)
    {
        // Setting isOn to false inside ToggleEnabled fires this handler again with false; the
        // early return keeps that from repeating the action.
        if (isOn == false)
            return;
        ToggleEnabled(toggleRestart);
        gameManager.UIRestart();
    }
    //重启游戏
    //暂时由全局调用，游戏重启功能;
    public void InvokeRestart()
    {
        currentScore = MINSCORE;
        gameManager.ScoreNumbersChange(MINSCORE, showCurrScoreImages,1);
        GameOverObj.SetActive(false);
        // Second ToggleEnabled of the restart cycle: re-enables the toggles and turns
        // toggleRestart off.
        ToggleEnabled(toggleRestart);
        gameManager.Restart();     
    }
    //开关互斥切换:
    private void ToggleEnabled(Toggle toggle)
    {
        // Each toggle's enabled state flips, so two calls restore it. Example: all five enabled,
        // Restart pressed; the first call disables all five, InvokeRestart's call enables them
        // again and, since toggleRestart is enabled, sets its isOn to false.
        toggle.enabled = !toggle.enabled;
        for (int i = 0; i < toggleList.Count; i++)
        {
            if (toggleList[i] != toggle)
            {
                toggleList[i].enabled = !toggleList[i].enabled;
            }
        }
        if(toggle.enabled) toggle.isOn = false;
    }
    //UI使用的函数段
    //游戏暂停
    public void GamePause(GameObject gameObject)
    {
        // Ignored while play is held or over; the parameter is unused, so PauseManager and
        // OnApplicationPause pass null.
        if (gameManager.IsGameStart|| gameManager.IsGameOver)
            return;
        //按钮贴图处理
        GamePauseBtnObj.GetComponent<Image>().sprite = fryingTableSprite;
        GamePauseObj.GetComponent<Animator>().SetBool("isPause", true);
        gameManager.GameStop(true);
        GamePauseBtnObj.GetComponent<Button>().enabled = false;
    }
    //返回游戏
    private void BackGame(bool isPlay)
    {
        if (isPlay == false)
            return;
        ToggleEnabled(toggleBackGame);
        gameManager.UIBackGame();
    }
    public void BackGame()
    {
        // Reached through GameManager.BackGame: restores the pause icon, releases GameStop and
        // runs the second ToggleEnabled for the return-to-game toggle.
        GamePauseBtnObj.GetComponent<Button>().enabled = false;
        GamePauseBtnObj.GetComponent<Image>().sprite = offPause;
        gameManager.GameStop(false);
        ToggleEnabled(toggleBackGame);
    }
    public void AnimatorBackGame()
    {
        GamePauseObj.GetComponent<Animator>().SetBool("isPause", false);
    }
    //结束界面返回游戏标题界面;
    private void QuitScene(bool result)
    {
        if (result == false)
            return;
        // No second ToggleEnabled follows on this path; QuitScene() replaces the scene after the
        // delay.
        ToggleEnabled(toggleDevelopQuitGame);
        gameManager.UIQuitScene();
    }
    //返回游戏标题界面;
    private void BackGameStart(bool result)
    {
        if (result == false)
            return;
        ToggleEnabled(toggleBackStart);
        // Pause-menu variant of QuitScene(bool); both lead to the same delayed scene load.
        gameManager.UIQuitScene();
    }
    //由全局动画解锁时调用，切换场景功能;
    public void QuitScene()
    {
        // The scene is loaded by name, so GameStart must be in the build settings.
        SceneManager.LoadScene("GameStart");
    }
    //退出游戏
    private void QuitGame(bool result)
    {
        if (result == false)
            return;
        ToggleEnabled(toggleQuitGame);
        gameManager.UIPauseQuitGame();
    }
    public void QuitGame()
    {
        // Application.Quit has no effect in the Unity editor.
        Application.Quit();
    }
    //微信分享
    private void ShareInit()
    {
        // The ShareSDK component must sit on the GameManager's GameObject; of these handlers, only
        // the share handler has a body.
        shareSDK = gameManager.GetComponent<ShareSDK>();
        shareSDK.authHandler = OnAuthResultHandler;
        shareSDK.shareHandler = OnShareResultHandler;
        shareSDK.showUserHandler = OnGetUserInfoResultHandler;
        shareSDK.getFriendsHandler = OnGetFriendsResultHandler;
        shareSDK.followFriendHandler = OnFollowFriendResultHandler;   
    }
    #region APIhandle对象
    void OnAuthResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
    }

    void OnGetUserInfoResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
    }
    void OnShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        // Any of the three results frees isShareMark for the next share.
        if (state == ResponseState.Success)
        {
            isShareMark = false;
        }
        else if (state == ResponseState.Fail)
        {
            isShareMark = false;
        }
        else if (state == ResponseState.Cancel)
        {
            isShareMark = false;
        }
    }
    void OnGetFriendsResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
    }
    void OnFollowFriendResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
    }
    #endregion
    //分享朋友圈
    private void WeChatMoments(GameObject b)
    {
        // Lets one share through until a result or GameOver clears the flag.
        if (isShareMark == false)
        {
            isShareMark = true;
        }
        else
        {
            return;
        }
        CreateScreenshot();
        //分享功能方法
        ShareContent share = new ShareContent();
        // Same path CreateScreenshot writes, so the editor receives the image just captured.
        share.SetImagePath(Application.persistentDataPath + "/Screenshot.png");
        this.shareSDK.ShowShareContentEditor(PlatformType.WeChatMoments, share);

    }
    //微信好友分享
    private void WeChat(GameObject gameObject)
    {
        if (isShareMark == false)
        {
            isShareMark = true;
        }
        else
        {
            return;
        }
        CreateScreenshot();
        ShareContent share = new ShareContent();
        share.SetImagePath(Application.persistentDataPath+ "/Screenshot.png");
        this.shareSDK.ShowShareContentEditor(PlatformType.WeChat, share);
    }
    //创建截图
    private void CreateScreenshot()
    {
        // Renders Camera.main into an off-screen texture the size of the screen.
        Rect rect = new Rect(0, 0, Screen.width, Screen.height);

        RenderTexture renderTexture = new RenderTexture((int)rect.width, (int)rect.height, 0);

        Camera.main.targetTexture = renderTexture;

        Camera.main.Render();

        // ReadPixels reads from RenderTexture.active, so the texture must be made active before
        // it.
        RenderTexture.active = renderTexture;

        Texture2D screenShot = new Texture2D((int)rect.width, (int)rect.height, TextureFormat.RGB24, false);

        screenShot.ReadPixels(rect, 0, 0);// 读取屏幕像素信息并存储为纹理数据，

        screenShot.Apply();

        // The camera target and active texture are reset before the temporary texture is
        // destroyed, so rendering goes back to the screen.
        Camera.main.targetTexture = null;

        RenderTexture.active = null;
        GameObject.Destroy(renderTexture);

        byte[] bytes = screenShot.EncodeToPNG();
        GameObject.Destroy(screenShot);
        string filename = Application.persistentDataPath + "/Screenshot.png";
        // Overwrites the previous screenshot at the same path each time.
        File.WriteAllBytes(filename, bytes);
    }
    //辅助制作:
    //实现引导界面
    private void GameHint(GameObject obj)
    {
        // Hides the hint and releases the hold set by GameStop(true) in Init.
        GameHintObj.SetActive(false);
        gameManager.GameStop(false);
    }
    #endregion
}
