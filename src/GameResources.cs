/*
 * Loads every shared asset once from Resources folders and hands them out by key. GetInstance
 * creates the single instance on its first call, and the constructor runs Init, so all loading
 * happens at that moment. Sound clips sit under fixed integer keys, sprites from the ChangeObject
 * prefabs under their sprite names, and voice clips, voiceover sprites and obstacle prefabs in
 * arrays.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameResources
{
    #region 属性:
    private Dictionary<int, AudioClip> gameAudioClipDic = new Dictionary<int, AudioClip>();    //语音文件;
    private Dictionary<string, Sprite> gameSpriteDic = new Dictionary<string, Sprite>();    //游戏物体;
    private AudioClip tick;
    private AudioClip defeated;
    private AudioClip broken;
    private AudioClip bgm;
    private const string FILEPATH = "Sound/";    //声音文件路径
    private Object[] voiceovers;
    private Sprite backgroundSprite;        //背景图片;
    private Sprite fourSprite;              //四人桌图片;
    private Sprite sixSprite;               //六人桌图片;
    private Sprite fourBlue;                //四人桌蓝色图片;
    private Sprite sixYellow;               //六人桌黄色图片;
    private Sprite sixBlue;                 //六人桌蓝色图片;
    private Object[] changeObjects;         //游戏所有物体
    public const string BACKGROUND = "Background";           //bing32
    public const string TRANSITION = "Transition";          //stage1_2
    public const string FOURTABLEONE = "FourTable1";        //bing23
    public const string FOURTABLETWO = "FourTable2";        //bing24
    public const string SIXTABLEONE = "SixTable1";          //bing25
    public const string SIXTABLETWO = "SixTable2";          //bing26
    public const string PAUSEMENU = "PauseMenu_1";        //菜单界面
    public Object[] ButtonVoiceovers
    {
        get { return buttonVoiceovers; }
    }
    private Object[] buttonVoiceovers;       //口语板
    public Object[] ObstaclePrefabs
    {
        get { return obstaclePrefabs; }
    }
    private Object[] obstaclePrefabs;
    //单例模式
    private static GameResources _instance;
    //私有构造方法;
    private GameResources() 
    {
        Init();
    }
    //外界初始化游戏资源方法;
    public static GameResources GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GameResources();
        }
        return _instance;
    }
    //资源初始化
    private void Init()
    {
        tick = Resources.Load(FILEPATH+"tick") as AudioClip;
        defeated = Resources.Load(FILEPATH+"defeated") as AudioClip;
        broken = Resources.Load(FILEPATH+"broken") as AudioClip;
        bgm = Resources.Load(FILEPATH+"bgm") as AudioClip;
        // Keys 0 to 3 map to the tick, defeated, broken and bgm clips; callers select sounds by
        // these numbers.
        gameAudioClipDic.Add(0, tick);
        gameAudioClipDic.Add(1, defeated);
        gameAudioClipDic.Add(2, broken);
        gameAudioClipDic.Add(3, bgm);

        //口语板
        voiceovers = Resources.LoadAll("Sound/voice/", typeof(AudioClip));
        //游戏物体
        changeObjects = Resources.LoadAll("ChangeObject/",typeof(Object));
        for (int i = 0; i < changeObjects.Length; i++)
        {
            // Each loaded object must be a GameObject with a SpriteRenderer, and Dictionary.Add
            // throws if two prefabs share a sprite name.
            Sprite sprite = (changeObjects[i] as GameObject).GetComponent<SpriteRenderer>().sprite;
            gameSpriteDic.Add(sprite.name, sprite);
        }
        //口语板;
        buttonVoiceovers = Resources.LoadAll("Voiceover",typeof(Sprite));
        //障碍物预制体
        obstaclePrefabs = Resources.LoadAll("Prefab/Obstacle", typeof(GameObject));
    }
    //外界游戏资源调取方法;
    public Sprite ChangeSprite(string spriteName)
    {
        Sprite sprite = null;
        // An unknown name returns null instead of throwing.
        gameSpriteDic.TryGetValue(spriteName, out sprite);
        return sprite;
    }
    public AudioClip SourceChange(int clipIndex)
    {
        AudioClip audioClip = null;
        // Keys outside 0 to 3 return null, leaving the caller with no clip.
        gameAudioClipDic.TryGetValue(clipIndex, out audioClip);
        return audioClip;
    }
    //调取随机口语板资源
    public AudioClip RandomVoiceSource()
    {
        // Integer Random.Range excludes the upper bound, so any loaded clip can be chosen; an
        // empty voice folder makes index 0 out of range.
        return voiceovers[UnityEngine.Random.Range(0,voiceovers.Length)] as AudioClip;
    }
    #endregion
}
