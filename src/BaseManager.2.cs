using UnityEngine;
/// <summary>
/// Base for the plain-class managers; holds the GameManager they call back into.
/// </summary>
public partial class BaseManager
{
    protected GameManager gameMgr;
    //音源播放字类实现
    public virtual void SourcePlay(AudioClip audioClip) { }
}
