/*
 * Acts as the scene's central MonoBehaviour: it builds the background, finger, obstacle and UI
 * managers as plain objects, passes itself to each, and relays their requests to one another.
 * Start runs InitManager once, which sizes the camera, reads saved audio settings, creates the
 * managers, fetches the shared GameResources and then initialises each manager. Update drives the
 * background and finger managers every frame until isGameStart or isGameOver becomes true. UI menu
 * handlers play a click and finish their action 0.6 seconds later through Invoke. Game over and
 * restart switch the music on the camera's AudioSource.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    #region 方法:
    private static GameManager _instance;
    /// <summary>
    /// Found lazily by name, so the scene must hold an object named GameManager that carries this
    /// component; the result is cached in _instance.
    /// </summary>
    public static GameManager Instance
    {
        get {
            if (_instance == null)
            {
                _instance = GameObject.Find("GameManager").GetComponent<GameManager>();
            }
            return _instance;
        }
    }
    private BgManager bgManager;
    private FingerManager fingerManager;
    private ObstacleManager obstacleManager;
    private UIManager uiManager;
    private GameResources gameResources;
    public GameResources GameResources
    {
        get
        {
            return gameResources;
        }
    }
    #endregion

    #region 属性:
    private const int DEVICE_SCREEN = 2;    //屏幕方向
    private const int MAP_UNIT = 100;       //地砖单位
    private Camera mainCamera;             //相机相关
    /// <summary>
    /// Orthographic size captured in InitManager before SizeAdapt changes it; ScreenAdapt uses it
    /// as the reference size.
    /// </summary>
    private float initScreenWidth;          //相机相关
    public float InitScreenWidth            //获取相机初始宽度
    {
        get { return initScreenWidth; }
    }
    public float InitScreenSize             //获取相机当前尺寸
    {
        get
        {
            // The first read also fills mainCamera, which SizeAdapt, SpriteScreenScale and
            // GameAudioSource then use directly, so this getter must run before any of them.
            if (mainCamera == null)
            {
                mainCamera = Camera.main;
            }
            return mainCamera.orthographicSize;
        }
    }
    private AudioSource gameAudioSource;    //音乐相关
    public AudioSource GameAudioSource
    {
        get
        {
            // Reads mainCamera without filling it, so InitScreenSize must have been read first.
            if (gameAudioSource == null)
            {
                gameAudioSource = mainCamera.GetComponent<AudioSource>();
            }
            return gameAudioSource;
        }
    }
    private AudioSource gameUISource;       //音乐相关
    //游戏状态  
    private bool isGameStart = false;
    /// <summary>
    /// True while GameStop(true) holds the game, as GamePause and the first-run hint do; Update
    /// skips the managers then.
    /// </summary>
    public bool IsGameStart
    {
        get { return isGameStart; }
    }
    private bool isGameOver = false;
    public bool IsGameOver
    {
        get { return isGameOver; }
    }
    private Animator FingerAnimator;        //手手Animator开关
    /// <summary>
    /// Set from the saved SoundEffects value; while false, SourceChange and GameVoiceoverShow play
    /// no effect clips.
    /// </summary>
    private bool isSetDev = false;          //设置解锁;    
    #endregion

    /// <summary>
    /// 初始化
    /// </summary>
    void Start()
    {
        InitManager();
    }
    void Update()
    {
        if(isGameStart || isGameOver)
        {
            return;
        }
        bgManager.Update();
        fingerManager.Update();
    }

    #region 管理器相关:
    //管理器初始化
    private void InitManager()
    {
        //初始化相关属性;
        initScreenWidth = InitScreenSize;
        // initScreenWidth was just read from the size set in the scene, and that read also cached
        // mainCamera, which SizeAdapt needs.
        SizeAdapt();
        // Music volume is the saved BGM volume capped at 0.8, e.g. a saved 1.0 plays at 0.8 and
        // 0.5 stays 0.5. The getter also caches the camera's AudioSource in the field that Restart
        // and GameOver use directly.
        GameAudioSource.volume = PlayerDate.PlayerDataSava.BGMVolume > 0.8f ? 0.8f :PlayerDate.PlayerDataSava.BGMVolume;
        isSetDev = PlayerDate.PlayerDataSava.SoundEffects == 1;
        gameUISource = GetComponent<AudioSource>();

        //初始化管理器;
        bgManager = new BgManager(this);
        fingerManager = new FingerManager(this);
        obstacleManager = new ObstacleManager(this);
        uiManager = new UIManager(this);
        // Must come before the Init calls below, since UIManager.Init reads GameResources.
        gameResources = GameResources.GetInstance();

        //初始化各项参数;
        bgManager.Init();
        ObstacleInit();
        fingerManager.Init();
        uiManager.Init();      
    }
    //相机尺寸适配
    public void SizeAdapt()
    {
        // Integer division: a 1920-pixel-high screen gives 1920 / 2 / 100 = 9, not 9.6, so the
        // full view is about Screen.height / 100 world units tall, rounded down.
        mainCamera.orthographicSize = Screen.height / DEVICE_SCREEN / MAP_UNIT;
    }
    //障碍物游戏初始化
    public void ObstacleInit()
    {
        obstacleManager.Init();
    }
    //音源控制
    private void SourceChange(BaseManager baseManager, int index)
    {
        // Sound effects play only when the saved SoundEffects value equals 1.
        if(isSetDev == false)
        {
            return;
        }
        baseManager.SourcePlay(gameResources.SourceChange(index));
    }
    //障碍物实例化初始化
    public void InitObstacle(GameObject prefab, int directionLeft)
    {
        // Instances start inactive; directionLeft 1 and 2 pick the background manager's two lists,
        // and any other value adds the instance to neither.
        GameObject ob = Instantiate(prefab);
        ob.SetActive(false);
        if (directionLeft == 1)
            bgManager.Obstacle1Add(ob);
        if(directionLeft ==2)
            bgManager.Obstacle2Add(ob);
    }
    //精灵铺满屏幕的缩放
    public Vector3 SpriteScreenScale(GameObject obj)
    {
        // Camera view in world units divided by the sprite's world bounds: orthographicSize 5 and
        // aspect 0.5625 give a 5.625 x 10 view, so a 2.5 x 5 sprite yields scale (2.25, 2, 1).
        // Bounds include the object's current scale, so the result is relative to it.
        float height = mainCamera.orthographicSize * 2f;
        float width = height * mainCamera.aspect;
        SpriteRenderer spriteRenderer = obj.GetComponent<SpriteRenderer>();
        return new Vector3(width / spriteRenderer.bounds.size.x, height / spriteRenderer.bounds.size.y, 1f);
    }
    //背景位置初始化
    public void BgPosInit()
    {
        bgManager.BgPosInit();
    }
    //屏幕适配换算
    public float ScreenAdapt(float value)
    {
        // Rescales a value authored for the initial camera size to the current one: with initial 5
        // and current 9, 2 becomes 2 / 5 * 9 = 3.6.
        return value / InitScreenWidth * InitScreenSize;
    }
    public Vector3 ScreenAdapt(Vector3 value)
    {
        return value / InitScreenWidth * InitScreenSize;
    }
    //游戏结束动画
    public void GameOverAnimation(GameObject eyeClose)
    {
        // Setting isGameOver first stops Update and makes GamePause ignore later calls.
        isGameOver = true;
        fingerManager.GameOverParticleSystemClose();
        fingerManager.GameOverAnimatorOpen(eyeClose);
        SourceChange(fingerManager, 2);
    }
    //游戏结束动画关闭
    public void GameOverAnimationClose()
    {
        fingerManager.GameOverAnimatorClose();
    }
    //手手动画开启
    public void FingerAnimatorEnabled()
    {
        fingerManager.AnimatorEnabled();
    }
    //游戏初始化
    public void Restart()
    {
        // Clip 3 loops as background music on the source cached during InitManager.
        gameAudioSource.clip = gameResources.SourceChange(3);
        gameAudioSource.loop = true;
        gameAudioSource.Play();
        bgManager.Restart();
        fingerManager.Restart();
        GameOverAnimationClose();
        // The flags clear last, so Update resumes only after the managers have been reset.
        isGameOver = false;
        isGameStart = false;
    }
    //加分
    public void AddScore()
    {
        // The returned score may pass the 999 display cap and is handed to BgStage unchanged.
        int score = uiManager.AddScore();
        bgManager.BgStage(score);
    }
    //分数显示
    public void ScoreNumbersChange(int score, Image[] numbersImages, int space = 0)
    {
        PlayerDate.PlayerDataSava.ScoreNumbersChanges(score, numbersImages, space, false);
    }
    //暂停游戏
    public void PauseManager()
    {
        uiManager.GamePause(null);
    }
    //返回游戏
    public void BackGame()
    {
        uiManager.BackGame();
    }
    //UI 返回游戏
    public void UIBackGame()
    {
        SourceChange(uiManager, 0);
        // Invoke finds the method by its string name, so the string must match InvokeBackGame; the
        // action runs 0.6 s after the click clip 0 starts.
        Invoke("InvokeBackGame", 0.6f);
        
    }
    private void InvokeBackGame()
    {
        uiManager.AnimatorBackGame();
    }
    //UI 退出游戏
    public void UIPauseQuitGame()
    {
        SourceChange(uiManager, 0);
        // Same name-based delayed call as UIBackGame, here ending in the application quit.
        Invoke("InvokePauseQuitGame",0.6f);
    }
    private void InvokePauseQuitGame()
    {
        uiManager.QuitGame();
    }
    //UI 重新开始
    public void UIRestart()
    {
        SourceChange(uiManager, 0);
        Invoke("InvokeRestart", 0.6f);
    }
    private void InvokeRestart()
    {
        uiManager.InvokeRestart();
    }
    //UI 返回游戏标题
    public void UIQuitScene()
    {
        SourceChange(uiManager, 0);
        Invoke("InvokeQuitScene", 0.6f);
    }
    private void InvokeQuitScene()
    {
        uiManager.QuitScene();
    }
    //游戏停止
    public void GameStop(bool state)
    {
        // The same flag goes to the finger manager's particle control, and its animator switch
        // runs on every call either way.
        isGameStart = state;
        fingerManager.ParticleSystemPlay(isGameStart);
        FingerAnimatorEnabled();
        
    }
    //游戏结束
    public void GameOver()
    {
        gameAudioSource.clip = gameResources.SourceChange(1);
        // Clip 1 plays once and replaces the looping music until Restart.
        gameAudioSource.loop = false;
        gameAudioSource.Play();
        uiManager.GameOver();
    }
    //语音出现
    public void GameVoiceoverShow()
    {
        uiManager.GameVoiceoverShow();
        // The voiceover image and animation show even with sound effects off; only the random clip
        // is gated.
        if (isSetDev)
        {
            uiManager.SourcePlay(gameResources.RandomVoiceSource());
        }
    }
    //开启或关闭骨头移动音效
    public void FingerParticleSystemOpen(bool isPlay)
    {
        fingerManager.ParticleSystemOpen(isPlay);
    }
    #endregion

    #region 测试代码:
    private void OnApplicationFocus(bool focus)
    {
    }

    private void OnApplicationPause(bool pause)
    {
        // Going to the background pauses through the UI unless play is already held; GamePause
        // itself also ignores the call after game over.
        if (pause)
        {
            if(isGameStart != true)
            {
                uiManager.GamePause(null);
            }

        }
    }
    #endregion
}
