/*
 * Shows stamina from UserInfoManager.strengthInfo as "current/max" text and an optional fill
 * sprite. Start fetches StrengthInfo once login data exists, and LateUpdate redraws when Strength
 * changes. AddStrength and the static OnAddStrength both buy 10 stamina for 100 Masonry and update
 * local values on success. AddStrength confirms before checking the balance; OnAddStrength checks
 * first.
 */
using UnityEngine;
using System.Collections;

public class AutoStrengthShow : MonoBehaviour {

    public UILabel label_strength;
    public UISprite sprite_strength;
    SmartInt strength;
    void Awake()
    {
        strength = -1;
    }

    void Start()
    {
        // Without login data no request is sent, and LateUpdate keeps waiting while strengthInfo
        // is null.
        if (Singleton<UserInfoManager>.instance.loginData == null)
        {
            return;
        }
        Client.ExecuteEx(new GetUserStrengthRequest(), (err, response) =>
        {
            Debug.Log(response.data);
            Singleton<UserInfoManager>.instance.strengthInfo = response.Parse<StrengthInfo>();
        });
    }

	void LateUpdate () {
        if (Singleton<UserInfoManager>.instance.strengthInfo == null)
        {
            return;
        }
        if (Singleton<UserInfoManager>.instance.strengthInfo.Strength!= strength)
        {
            strength = Singleton<UserInfoManager>.instance.strengthInfo.Strength;
            // Only a change in Strength triggers a redraw; a change to StrengthMax alone leaves
            // the text as it was.
            label_strength.text = strength + "/" + Singleton<UserInfoManager>.instance.strengthInfo.StrengthMax;
            if (sprite_strength != null)
            {
                // The float casts give a fraction, so 30 of 120 fills 0.25.
                sprite_strength.fillAmount = (float)strength / (float)Singleton<UserInfoManager>.instance.strengthInfo.StrengthMax;
            }
        }
    }

    void AddStrength()
    {
        Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.addstrengthtips,()=>
            {
                // The balance check runs inside the confirm callback; below 100 it offers recharge
                // and sends nothing.
                if (Singleton<UserInfoManager>.instance.userInfo.Masonry < 100)
                {
                    Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nozuanshi,()=>
                        {
                            Window<StoreWnd>.instance.OpenRecharge();
                        });

                    return;
                }
                Client.ExecuteEx(new SubUserStrengthRequest(-10), (err, response) =>
                {
                    if (!string.IsNullOrEmpty(response.error))
                    {

                        Window<SystemInfoWnd>.instance.Open(response.error);

                    }
                    else
                    {
                        UserInfo user = Singleton<UserInfoManager>.instance.userInfo;
                        // Local totals are adjusted by the fixed amounts, 100 Masonry off and 10
                        // stamina on, and are not re-read from the server.
                        user.Masonry = user.Masonry - 100;

                        StrengthInfo st = Singleton<UserInfoManager>.instance.strengthInfo;

                        st.Strength = st.Strength + 10;
                    }
                });
            });
    }
    /// <summary>
    /// Checks the balance before confirming, so a player under 100 Masonry goes straight to the
    /// recharge prompt.
    /// </summary>
    public static void OnAddStrength()
    {
        if (Singleton<UserInfoManager>.instance.userInfo.Masonry < 100)
        {
            Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nozuanshi, () =>
                {
                    Window<StoreWnd>.instance.OpenRecharge();
                });

            return;
        }
        Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.addstrengthtips, () =>
        {
            Client.ExecuteEx(new SubUserStrengthRequest(-10), (err, response) =>
            {
                if (!string.IsNullOrEmpty(response.error))
                {
                    Window<SystemInfoWnd>.instance.Open(response.error);
                }
                else
                {
                    //刷新zuanshi
                    UserInfo user = Singleton<UserInfoManager>.instance.userInfo;
                    user.Masonry = user.Masonry - 100;

                    StrengthInfo st = Singleton<UserInfoManager>.instance.strengthInfo;

                    st.Strength = st.Strength + 10;
                }
            });
        });
    }
}
/// <summary>
/// Sends the "sub_user_strength" call with the given value as the "strength" parameter; the callers
/// pass -10, sent as "-10".
/// </summary>
internal class SubUserStrengthRequest : ApiRequest
{
    SmartInt mStrength;

    public SubUserStrengthRequest(SmartInt strength)
        : base("sub_user_strength")
    {
        mStrength = strength;
    }

    public override void GetApiParams(System.Collections.Generic.IDictionary<string, string> dict)
    {
        dict["strength"] = mStrength.ToString();

    }
}
