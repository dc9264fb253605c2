/*
 * Static front for the platform SDK used by game code: init, login, account switch and payment are
 * forwarded to TencentGameSDK. Payment takes two steps: a recharge request goes to the game server
 * first, and only the data it returns is passed to the SDK payment call. The remaining hooks are
 * empty or only show a notice.
 */
using System;
using LitJson;
using UnityEngine;

public class SDKPlugins
{
    /// <summary>
    /// 初始化sdk
    /// </summary>
    public static void Init()
    {
        TencentGameSDK.Init();
    }

    /// <summary>
    /// 登录sdk
    /// </summary>
	public static bool Login()
	{
        // Login only starts the SDK flow, and the result arrives later through
        // TencentCallBackMessage, so the returned true says nothing about success.
        TencentGameSDK.Login();
		return true;
	}

    /// <summary>
    /// 切换账号
    /// </summary>
	public static void SwitchAccount()
	{
        TencentGameSDK.Logout();
		Global.SwitchAccount();
	}

    /// <summary>
    /// 平台中心不支持，显示提示
    /// </summary>
    public static void ShowCenterView()
    {
        Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.noSupperTips);
    }

    /// <summary>
    /// sdk充值
    /// </summary>
	public static void Pay(int paynum, string pid, int price, string title)
	{
        // Needs a completed login, because these values come from loginInfo, which the login
        // callback sets.
        string openid = TencentGameSDK.loginInfo["openid"].ToString();
        string token = TencentGameSDK.loginInfo["access_token"].ToString();
        string pf = TencentGameSDK.loginInfo["pf"].ToString();
        string pfkey = TencentGameSDK.loginInfo["pfkey"].ToString();
        string pay_token = TencentGameSDK.loginInfo["pay_token"].ToString();
        Client.ExecuteEx(new QQAndroidRechargeMasonryRequest(paynum, title, openid, token, pf, pfkey, pay_token), delegate(string err, Response response) {
            // A transport error and a server-side error are handled the same way: the loading
            // window is hidden, the message is shown, and the SDK payment is skipped.
            if (!String.IsNullOrEmpty(err))
            {
                Window<DataLoadingWnd>.instance.Hide();
                Window<SystemInfoWnd>.instance.Open(err);
                return;
            }
            if (!String.IsNullOrEmpty(response.error))
            {
                Window<DataLoadingWnd>.instance.Hide();
                Window<SystemInfoWnd>.instance.Open(response.error);
                return;
            }

            // The server's data is passed on unchanged as url_params, and the loading window is
            // hidden only after the SDK call.
            string url_params = response.data;
            TencentGameSDK.Pay(openid, pf, pfkey, pay_token, url_params);
            Window<DataLoadingWnd>.instance.Hide();
        });
	}

    public static void ExitSDK()
    {
        Application.Quit();
    }

    public static void BeginFangChenMi()
    {

    }
    public static void FangChenMiCheck()
    {
    }

    public static void SubmitExtendData()
    {

    }
}
