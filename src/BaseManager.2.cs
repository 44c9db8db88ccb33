using UnityEngine;
/// <summary>
/// Base for the plain-class managers; holds the GameManager they call back into.
/// </summary>
public class BaseManager
{
    protected GameManager gameMgr;
    //构造函数；
    public BaseManager(GameManager gameMgr)
    {
        this.gameMgr = gameMgr;
    }
    //音源播放字类实现
    public virtual void SourcePlay(AudioClip audioClip) { }
}
