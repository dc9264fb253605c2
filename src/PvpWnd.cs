/*
 * Defines the request for the player's PVP stats and the PVP entry window. Start fetches the stats
 * and stores them in UserInfoManager.pvpInfo. PvpRoomWnd later reads that object for the local
 * player's panel and for the medal checks in its exchanges.
 */
using UnityEngine;
class GetPvpInfo : ApiRequest
{
    public GetPvpInfo() : base("get_pvp_info") { }
    public override void GetApiParams(System.Collections.Generic.IDictionary<string, string> dict)
    {
    }
}

public class PvpWnd : Window<PvpWnd>
{
    void Start()
    {
        GetInfo();
    }

    public void Open()
    {
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }

    void GetInfo()
    {
        Client.ExecuteEx(new GetPvpInfo(), delegate(string err, Response response)
        {
            if (string.IsNullOrEmpty(response.error))
            {
                Singleton<UserInfoManager>.instance.pvpInfo = response.Parse<PvpInfo>();
            }
            else
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
        });
    }

    void OnClickBack()
    {

        // Clearing the static room flag stops PvpRoomWnd's LateUpdate polling and makes its search
        // button do nothing.
        PvpRoomWnd.isPVPRoomIntoCombat = false;
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }

    void OnClickOpenPvpRoomWnd()
    {
        Window<PvpRoomWnd>.instance.Open();
    }
}
