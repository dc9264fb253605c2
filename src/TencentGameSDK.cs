/*
 * Thin bridge from Unity to the Android activity: each call invokes a Java method of the given
 * name on the current activity with the listed arguments. loginInfo holds the login JSON set by
 * the callback handler and read during payment.
 */
using UnityEngine;
using LitJson;

public class TencentGameSDK
{
	public static JsonData loginInfo { get; set; }

    public static void Init()
    {
        callAndroidJava("unityCallSdkInit", new object[] {"YOUR_APP_ID", "release"});
    }

    // 登录
    public static void Login()
    {
        callAndroidJava("unityCallSdkLogin", new object[] { });
    }

    // 登出
    public static void Logout()
    {
        callAndroidJava("unityCallSdkLogout", new object[] { });
    }

    // 充值
    public static void Pay(string openid, string pf, string pfkey, string pay_tonken, string url_params)
    {
        callAndroidJava("unityCallSdkSaveGoods", new object[] { openid, pf, pfkey, pay_tonken, url_params });
    }

    private static void callAndroidJava(string apiName, params object[] args)
    {
        // Looks up the running activity on each call, and this works only on Android.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject ajo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        ajo.Call(apiName, args);
    }
}
