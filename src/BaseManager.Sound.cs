using UnityEngine;
/// <summary>
/// Base for the plain-class managers; GameManager hands them sounds to play through SourcePlay.
/// </summary>
public partial class BaseManager
{
    //音源播放字类实现
    public virtual void SourcePlay(AudioClip audioClip) { }
}
