/*
 * Receives JSON callbacks sent from the Android side into Unity and routes them by callbackType. A
 * successful login stores the parsed data as TencentGameSDK.loginInfo and logs in with its openid.
 * A failed login shows the message with a button that retries the SDK login.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class TencentCallBackMessage : MonoBehaviour
{
    // Receive message from java
    //   gameObject.Name: "tgs_callback_message" must be same with gameObject in Unity3D
    //   eventName: "OnInitResult,OnLoginResult"
    //   data: must be valid jsonstr
    public void OnTencentGameSdkCallback(string jsonstr)
    {
        Debug.Log("OnTencentGameSdkCallback - message received");

        JsonData jsonObj = JsonMapper.ToObject(jsonstr);
        string callbackType = (string)jsonObj["callbackType"];
        // The JSON must also contain code and data, and data is read as a string only for login
        // results.
        int code = (int)jsonObj["code"];
        JsonData data = jsonObj["data"];

        if (callbackType == "OnInitResult")
        {
            OnInitResult();
        }
        else if (callbackType == "OnLoginResult")
        {
            OnLoginResult(code, (string)data);
        }
    }

    private static Dictionary<string, int> lastRewards;
    private static SystemInfoWnd.SureDelegate sureEvent;

    //初始化成功联网
    void OnInitResult()
    {
        Window<HeaderLoader>.instance.Reconnect();
    }

    //登录回调
    void OnLoginResult(int code, string data)
    {
        if (code == 0)
        {
            TencentGameSDK.loginInfo = JsonMapper.ToObject(data);
            Window<LoginWnd>.instance.Login(TencentGameSDK.loginInfo["openid"].ToString());
        }
        else
        {
            // The retry goes back through the SDK, so its result arrives here again.
            SystemInfoWnd.SureDelegate cb = delegate
            {
                TencentGameSDK.Login();
            };
            Window<SystemInfoWnd>.instance.Open(data, cb);
        }
    }
}
