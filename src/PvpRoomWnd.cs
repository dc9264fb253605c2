/*
 * Runs the PVP matchmaking room. Open resets the panel to the local player's stats.
 * OnClickFindPlayer registers OnGetPvpRoomMessage on the socket client and joins the room channel,
 * and while searching LateUpdate animates the empty opponent slot and polls the server. When a
 * room message names both players, the opponent's stats are fetched, and in parallel ICombatBegin
 * counts down, confirms the match and loads combat. The flags findplayer and finded gate the
 * buttons, and the static isPVPRoomIntoCombat is set by Open and cleared by PvpWnd's back button.
 */
using System.Collections;
using UnityEngine;
using System;

public class PvpRoomWnd : Window<PvpRoomWnd>
{
    /// <summary>
    /// This message id is used both to register and to unregister the room handler, so the two
    /// calls have to agree on it.
    /// </summary>
    public Client.ESystemRequest requestType = Client.ESystemRequest.GetPvpRoom;
    /// <summary>
    /// While this is false, LateUpdate does nothing and OnClickFindPlayer ignores clicks.
    /// </summary>
    public static bool isPVPRoomIntoCombat = false;

    public UILabel label_begin;

    public UILabel label_pipeizhong;
    public UILabel label_count;

    /// <summary>
    /// player1info is the local player, built from UserInfoManager. player2info is the opponent and
    /// is filled only when GetPlayerInfo succeeds.
    /// </summary>
    PvpPlayerInfo player1info;
    PvpPlayerInfo player2info;

    public UILabel label_playerName1;
    public UISprite sprite_playerRole1;
    public UILabel label_win1;
    public UILabel label_lose1;
    public UILabel label_shenglv1;

    public UISprite sprite_playerRole2;
    public UILabel label_playerName2;
    public UILabel label_win2;
    public UILabel label_lose2;
    public UILabel label_shenglv2;


    /// <summary>
    /// The shape of the room push message: two player values, which GetPlayerInfo compares with the
    /// login sn.
    /// </summary>
    class PvpRoomMessage
    {
        public int player1 { get; set; }
        public int player2 { get; set; }
    }
      

    /// <summary>
    /// Must be run through StartCoroutine. It opens this window and then MainWnd after half a
    /// second.
    /// </summary>
    public IEnumerator DelayOpen()
    {
        yield return new WaitForSeconds(0.5f);
        Open();
        Window<MainWnd>.instance.Open();
    }

    /// <summary>
    /// The state is reset before the tween plays. Opening a window uses the Reverse direction here,
    /// and OnClickBack uses Forward.
    /// </summary>
    public void Open()
    {
        InitAll();
        isPVPRoomIntoCombat = true;
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }

    /// <summary>
    /// findplayer means a search has started and finded means a match message has arrived; InitAll
    /// clears both.
    /// </summary>
    private bool findplayer = false;
    private bool finded = false;
    /// <summary>
    /// Holds the index, from 0 to 2, of the next placeholder sprite. InitAll does not reset it, so
    /// a new search continues the cycle from where the last one stopped.
    /// </summary>
    private int searchSprite;

    /// <summary>
    /// Returns the panel to the state before a search: flags cleared, start label shown, and the
    /// opponent slot blanked by passing null. It is also used when a room message cannot be parsed
    /// and when combat init fails.
    /// </summary>
    void InitAll()
    {
        findplayer = false;
        finded = false;
        label_begin.enabled = true;
        label_pipeizhong.enabled = false;
        player1info = new PvpPlayerInfo();
        player1info.NickName = Singleton<UserInfoManager>.instance.userInfo.NickName;
        player1info.Sex = Singleton<UserInfoManager>.instance.userInfo.Sex;
        player1info.Win = Singleton<UserInfoManager>.instance.pvpInfo.Win;
        player1info.Count = Singleton<UserInfoManager>.instance.pvpInfo.Count;
        player1info.Medal = Singleton<UserInfoManager>.instance.pvpInfo.Medal;
        ShowPlayerInfo(player1info, null);
    }

    //离开pvp匹配房间
    void LeavePvpRoomChannel()
    {
        // The handler is removed before leaving, so this window stops receiving room messages. The
        // response to the leave request is ignored.
        Window<MainMonoBehavior>.instance.WSClient.UnRegisterHandler((int)requestType, OnGetPvpRoomMessage);

        Client.ExecuteEx(new LeavePvpRoomRequest(), null);
    }

    //加入pvp匹配房间
    void JoinPvpRoomChannel()
    {
        // The handler is registered before the join request is sent, so it is already in place for
        // any room message that follows the join.
        Window<MainMonoBehavior>.instance.WSClient.RegisterHandler((int)requestType, OnGetPvpRoomMessage);

        Client.ExecuteEx(new JoinPvpRoomChannelRequest(), delegate(string err, Response response)
        {
            Debug.Log("+++++++start pvp++++++++");
            // On success the matching label replaces the start label. On failure findplayer is
            // cleared, which lets the player press search again.
            if (string.IsNullOrEmpty(response.error))
            {
                label_pipeizhong.enabled = true;
                label_begin.enabled = false;
                label_pipeizhong.text = string.Format(label_pipeizhong.cacheText, string.Empty);

            }
            else
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
                findplayer = false;
            }
        });
    }

    /// <summary>
    /// A transport error is only logged and changes no state. A null response or a message that
    /// cannot be parsed resets the panel. Otherwise finded is set, which blocks the back and search
    /// buttons, and the countdown starts without waiting for the opponent's stats.
    /// </summary>
    public void OnGetPvpRoomMessage(string err, Response response)
    {
        if (!string.IsNullOrEmpty(err))
        {
            Debug.Log(err);
            return;
        }
        PvpRoomMessage message = response != null ? response.Parse<PvpRoomMessage>() : null;
        if (message == null)
        {
            InitAll();
            return;
        }
        finded = true;
        GetPlayerInfo(message.player1, message.player2);

        StartCoroutine(ICombatBegin());
    }

    /// <summary>
    /// The rival is user2 if user1 is the local player, and user1 otherwise. So if neither value
    /// matches the login sn, user1 is taken.
    /// </summary>
    void GetPlayerInfo(int user1, int user2)
    {
        int rival = 0;
        if (user1 == Singleton<UserInfoManager>.instance.loginData.sn)
        {
            rival = user2;
        }
        else
        {
            rival = user1;
        }

        Client.ExecuteEx(new GetPvpPlayerInfo(rival), delegate(string err, Response response)
        {
            if (string.IsNullOrEmpty(response.error))
            {
                player2info = response.Parse<PvpPlayerInfo>();
                ShowPlayerInfo(player1info, player2info);
            }
            else
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
        });
    }



    /// <summary>
    /// Sex "1" picks one role sprite and scale, and any other value picks the other. Losses are
    /// Count minus Win. The win rate uses integer division, so 7 wins out of 9 gives 700 / 9 = 77%.
    /// A Count of 0 shows "0%" instead of dividing.
    /// </summary>
    void ShowPlayerInfo(PvpPlayerInfo player1info, PvpPlayerInfo player2info)
    {
        label_playerName1.text = player1info.NickName;
        if (player1info.Sex == "1")
        {
            sprite_playerRole1.spriteName = "Y-2";
            sprite_playerRole1.transform.localScale = new Vector3(228, 480, 1);
        }
        else
        {
            sprite_playerRole1.spriteName = "Y-4";
            sprite_playerRole1.transform.localScale = new Vector3(172, 471, 1);
        }
        label_win1.text = player1info.Win.ToString();
        label_lose1.text = (player1info.Count - player1info.Win).ToString();
        label_shenglv1.text = player1info.Count > 0 ? player1info.Win * 100 / player1info.Count + "%" : "0%";


        if (player2info != null)
        {
            label_playerName2.text = player2info.NickName;
            if (player2info.Sex == "1")
            {
                sprite_playerRole2.spriteName = "Y-2";
                sprite_playerRole2.transform.localScale = new Vector3(228, 480, 1);
            }
            else
            {
                sprite_playerRole2.spriteName = "Y-4";
                sprite_playerRole2.transform.localScale = new Vector3(172, 471, 1);
            }
            label_win2.text = player2info.Win.ToString();
            label_lose2.text = (player2info.Count - player2info.Win).ToString();
            label_shenglv2.text = player2info.Count > 0 ? player2info.Win * 100 / player2info.Count + "%" : "0%";
        }
        else
        {
            // With no opponent, every text is blanked and the slot shows the same sprite the
            // search animation starts with.
            label_playerName2.text = string.Empty;
            label_win2.text = string.Empty;
            label_lose2.text = string.Empty;
            label_shenglv2.text = string.Empty;
            sprite_playerRole2.spriteName = "Y-27";
            sprite_playerRole2.transform.localScale = new Vector3(172, 471, 1);
        }
    }

    void OnClickBack()
    {
        // Once a match is found, back is ignored, so the countdown and combat load cannot be
        // interrupted from here.
        if (finded) return;
        LeavePvpRoomChannel();
        StopAllCoroutines();
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }

    void OnClickFindPlayer()
    {//开始战斗
        // The card group check comes first. After it, clicks do nothing while a search is running,
        // after a match, or while the room flag is off.
        if (!Window<MainMonoBehavior>.instance.CheckCardGroup()) return;

        if (findplayer || finded||!isPVPRoomIntoCombat) return;
        findplayer = true;
        JoinPvpRoomChannel();
    }

    void LateUpdate()
    {
        // Nothing runs until login has succeeded and while the room flag is off.
        if (!Global.loginSuccess || !isPVPRoomIntoCombat) return;
        if (findplayer && !finded)
        {
            // Every 15 frames the opponent slot cycles through three placeholder sprites, with
            // searchSprite as the index from 0 to 2, as a searching animation.
            if (Time.frameCount % 15 == 0)
            {
                if (searchSprite == 0)
                {
                    sprite_playerRole2.spriteName = "Y-27";
                    sprite_playerRole2.transform.localScale = new Vector3(172, 471, 1);
                }
                else if (searchSprite == 1)
                {
                    sprite_playerRole2.spriteName = "Y-35";
                    sprite_playerRole2.transform.localScale = new Vector3(228, 480, 1);
                }
                else
                {
                    sprite_playerRole2.spriteName = "M_5";
                    sprite_playerRole2.transform.localScale = new Vector3(350, 471, 1);
                }
                searchSprite++;
                if (searchSprite > 2)
                {
                    searchSprite = 0;
                }
            }
            if (Time.frameCount % 120 == 0)
            {
                // While searching, every 120 frames a find-player request is sent and its response
                // is ignored.
                Client.ExecuteEx(new FindPlayerRequest(), null);
            }
        }

        //当前匹配人数
        if (Time.frameCount % 100 == 0)
        {
            // Every 100 frames, searching or not, the waiting-player count is requested. Data that
            // is null or not an integer shows "??".
            Client.ExecuteEx(new PvpPlayerCountRequest(), delegate(string err, Response response)
            {
                if (string.IsNullOrEmpty(response.error))
                {
                    int count = 0;
                    if (response.data != null && int.TryParse(response.data, out count))
                    {
                        label_count.text = string.Format(label_count.cacheText, count.ToString());
                    }
                    else
                    {
                        label_count.text = string.Format(label_count.cacheText, "??");
                    }
                }
                else
                {
                    Window<SystemInfoWnd>.instance.Open(response.error);
                }
            });
        }
    }

    /// <summary>
    /// The countdown shows 3, waits a second, confirms the match, shows 2, waits another second,
    /// shows 1 and then requests combat init. On success the room handler is removed and the data
    /// goes to CombatManager as PVP before combat loads. On failure the window leaves the channel,
    /// resets the panel and shows the error.
    /// </summary>
    IEnumerator ICombatBegin()
    {
        label_pipeizhong.enabled = true;
        label_begin.enabled = false;
        label_pipeizhong.text = string.Format(label_pipeizhong.cacheText, "3");
        yield return new WaitForSeconds(1);
        Client.ExecuteEx(new FindPlayerSuccessRequest(), null);
        label_pipeizhong.text = string.Format(label_pipeizhong.cacheText, "2");
        yield return new WaitForSeconds(1);
        label_pipeizhong.text = string.Format(label_pipeizhong.cacheText, "1");
        Client.ExecuteEx(new GetPvpCombatInitDto(), delegate(string err, Response response)
        {
            if (string.IsNullOrEmpty(response.error))
            {
                Window<MainMonoBehavior>.instance.WSClient.UnRegisterHandler((int)requestType, OnGetPvpRoomMessage);
                Singleton<CombatManager>.instance.Init(response.data, CombatType.PVP);

                Global.OnLoadCombat();
            }
            else
            {
                LeavePvpRoomChannel();
                InitAll();
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
        });
    }


    void OnClickDuiHuanZuanshi()
    {
        // The exchange costs 100 medals for 80 masonry. The local values change only after the
        // server reports success.
        if (Singleton<UserInfoManager>.instance.pvpInfo.Medal < 100)
        {
            Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nogongxun);
            return;
        }
        Client.ExecuteEx(new MedalExchangeMasonry(), delegate(string err, Response response)
        {
            if (string.IsNullOrEmpty(response.error))
            {
                Singleton<UserInfoManager>.instance.pvpInfo.Medal -= 100;
                Singleton<UserInfoManager>.instance.userInfo.Masonry += 80;
            }
            else
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
        });
    }

    void OnClickDuiHuanXunzhang()
    {
        // The exchange costs 100 masonry for 80 medals. With fewer than 100 masonry, the message
        // window opens with a callback that opens the recharge store.
        if (Singleton<UserInfoManager>.instance.userInfo.Masonry < 100)
        {
            Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nozuanshi, () =>
            {
                Window<StoreWnd>.instance.OpenRecharge();
            });
            return;
        }
        Client.ExecuteEx(new MasonryExchangeMedal(), delegate(string err, Response response)
        {
            if (string.IsNullOrEmpty(response.error))
            {
                Singleton<UserInfoManager>.instance.userInfo.Masonry -= 100;
                Singleton<UserInfoManager>.instance.pvpInfo.Medal += 80;
            }
            else
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
        });
    }

    /// <summary>
    /// Stats for one player. ShowPlayerInfo shows Count minus Win as losses.
    /// </summary>
    class PvpPlayerInfo
    {
        public string NickName { get; set; }

        public string Sex { get; set; }

        public SmartInt Win { get; set; }

        public SmartInt Count { get; set; }

        public SmartInt Medal { get; set; }
    }
}
