using UnityEngine;
using System.Text;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// Compares an MD5 of the app's first signing signature with a fixed hex string. It only works on
/// Android, because it goes through UnityPlayer's current activity.
/// </summary>
public class SignaVerify
{
    private const string mMD5VerifyStr = "A43F1CD1159A3EB326C00D18422F7CAE";
    /// <summary>
    /// android md5
    /// </summary>
    public static bool MD5()
    {

        //to judge on the android

        AndroidJavaClass classtype = new AndroidJavaClass("com.unity3d.player.UnityPlayer");//frist get the Unity3d souce code pakege of class"com.unity3d.player.UnityPlayer"
        AndroidJavaObject obj = classtype.GetStatic<AndroidJavaObject>("currentActivity");//get the Activity 
        AndroidJavaObject PackageManager = obj.Call<AndroidJavaObject>("getPackageManager");//get the currentActivity's PackManager object
        string packagename = obj.Call<string>("getPackageName");
        int GET_SIGNATURES = PackageManager.GetStatic<int>("GET_SIGNATURES");//Get all the signature information of a package
        AndroidJavaObject PackInfo = PackageManager.Call<AndroidJavaObject>("getPackageInfo", packagename, GET_SIGNATURES);
        AndroidJavaObject[] signatures = PackInfo.Get<AndroidJavaObject[]>("signatures");
        // No signatures at all returns false, the same as a mismatch.
        if (signatures != null && signatures.Length > 0)
        {
            // The Java hashCode of the signature is what gets hashed, not the signature bytes.
            int hashnum = signatures[0].Call<int>("hashCode");
            return MD5(hashnum) == mMD5VerifyStr;
        }

        return false;
    }

    private static string MD5(int mMD5Num)
    {
        StringBuilder strb = new StringBuilder();

        System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create();//实例化一个md5对像

        // 加密后是一个字节类型的数组，这里要注意编码UTF8/Unicode等的选择　
        byte[] encryptdata = md5.ComputeHash(Encoding.UTF8.GetBytes(mMD5Num.ToString()));

        for (int i = 0; i < encryptdata.Length; i++)
        {

            // "X2" gives two-digit uppercase hex, matching the case of mMD5VerifyStr. Lowercase
            // output would never compare equal.
            strb.Append(encryptdata[i].ToString("X2"));
        }
        return strb.ToString();
    }

    private static string MD5Create(int mMD5Num)
    {
        return MD5(mMD5Num);
    }
}
