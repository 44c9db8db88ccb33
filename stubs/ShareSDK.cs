// Stand-in for the ShareSDK Unity plug-in. No WeChat client exists here: a share request is recorded
// for the host to read, printed as one line and answered with ResponseState.Fail.
using System;
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public enum PlatformType
    {
        WeChat,
        WeChatMoments
    }

    public enum ResponseState
    {
        Success,
        Fail,
        Cancel
    }

    public delegate void ResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result);

    public class ShareContent
    {
        internal string imagePath;

        public void SetImagePath(string path) { imagePath = path; }
    }

    public class ShareSDK : MonoBehaviour
    {
        public ResultHandler authHandler;
        public ResultHandler shareHandler;
        public ResultHandler showUserHandler;
        public ResultHandler getFriendsHandler;
        public ResultHandler followFriendHandler;
        private int reqID;

        public PlatformType sharedPlatform { get; private set; }
        public string sharedImagePath { get; private set; }

        public int ShowShareContentEditor(PlatformType platform, ShareContent content)
        {
            reqID++;
            sharedPlatform = platform;
            sharedImagePath = content.imagePath;
            Console.WriteLine("ShareSDK: share to " + platform + " of " + content.imagePath + " failed: no WeChat client");
            // Fail reaches the handler before this returns; the plug-in shows an editor and
            // answers later.
            if (shareHandler != null) shareHandler(reqID, ResponseState.Fail, platform, new Hashtable());
            return reqID;
        }

        public override string ToString() { return sharedImagePath == null ? "share none" : "shared to " + sharedPlatform + " " + sharedImagePath; }
    }
}
