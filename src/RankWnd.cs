/*
 * Drives the rank screen: it fetches rival players and fills one row per rival, fetches the
 * player's own rank record to show month, dan, remaining feats and a challenge cooldown, and
 * starts a rank battle against the chosen rival. InitAll sends both requests at once, and the
 * loading window it shows is hidden when the rank-info reply arrives. The rank record is stored on
 * the shared UserInfoManager, where the cooldown reset and other windows read it. When the local
 * cooldown timer in Update runs out, the record is fetched again. The static isRankIntoCombat flag
 * is set when a battle starts and makes Start skip its initial load.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RankWnd : Window<RankWnd>
{


    public UILabel label_info;
    public UILabel label_next;
    public UILabel label_rank;
    public CountdownByUIlabel countdown;

    /// <summary>
    /// Static, so it outlives this window instance; while it is true, Start loads nothing and the
    /// data arrives only through Open or a refresh.
    /// </summary>
    public static bool isRankIntoCombat = false;
    /// <summary>
    /// One row per rival slot; each row needs children named label_name, label_lv, label_rank and
    /// sprite_head, because InitAll finds them by name.
    /// </summary>
    public Transform[] trans;
    public GameObject go_rcd;
    /// <summary>
    /// Format pattern for the reset confirmation; placeholder 0 receives the diamond cost RCDM as
    /// text.
    /// </summary>
    public string resetCDsay;
    public GameObject rank_panel;
    public AutoTips autoTips;
    public AutoTips autoTips1;

    /// <summary>
    /// Index into mRandomRanks taken from the clicked object's name; it starts at 0, so the first
    /// rival is chosen if nothing was clicked.
    /// </summary>
    private int curSelectedIndex;

    /// <summary>
    /// Rivals from the last GetRivals reply, in the same order as the rows in trans.
    /// </summary>
    private List<UserRankInfo> mRandomRanks = new List<UserRankInfo>();


    void Start()
    {
        if (!isRankIntoCombat)
        {
            Window<RankWnd>.instance.InitAll();
        }
    }

    /// <summary>
    /// Seconds left on the cooldown as counted on this client; it is seeded from WaitCD in
    /// GetRankInfo.
    /// </summary>
    public float rankTime;

    public bool rankTimeBool = false;

    void Update()
    {
        countDownRankTip();
    }

    /// <summary>
    /// While rankTimeBool is set, subtracts the frame time each frame. At zero it clamps the value
    /// and clears the flag before calling GetRankInfo, so only one request goes out; for example, a
    /// WaitCD of 3 at 60 frames per second expires after about 180 frames.
    /// </summary>
    void countDownRankTip()
    {
        if (rankTimeBool)
        {
            rankTime -= Time.deltaTime;
            if (rankTime <= 0)
            {
                rankTime = 0;
                rankTimeBool = false;
                GetRankInfo();
            }
        }
    }

    /// <summary>
    /// Waits half a second, then runs the normal open sequence.
    /// </summary>
    public IEnumerator DelayOpen()
    {
        yield return new WaitForSeconds(0.5f);
        Open();
    }

    public void Open()
    {
        StartCoroutine(IOpen());
    }

    /// <summary>
    /// Plays the sound and starts the opening tween, then waits half a second for it before loading
    /// data and closing RankAllWnd.
    /// </summary>
    private IEnumerator IOpen()
    {
        SoundManager.Singleton.PlaySound("jingji");
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
        yield return new WaitForSeconds(0.5f);
        InitAll();
        Window<RankAllWnd>.instance.Close();
    }

    public void OpenRankPanel()
    {
        UIHelper.TweenPlay(rank_panel, AnimationOrTween.Direction.Reverse);
    }

    public void CloseRankPanel()
    {
        UIHelper.TweenPlay(rank_panel, AnimationOrTween.Direction.Forward);
    }

    void Close()
    {
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }

    void OnClickBack()
    {
        Close();
        Window<SportsWnd>.instance.Open();
    }

    /// <summary>
    /// Sends both requests without waiting for either. The rival reply fills rows in order and
    /// hides the surplus: with 5 rows and 3 rivals, rows 0 to 2 are filled and rows 3 and 4 are
    /// hidden. Rivals beyond trans.Length are not shown. On an error the rows keep their old
    /// contents.
    /// </summary>
    public void InitAll()
    {
        Window<DataLoadingWnd>.instance.Show();
        Client.ExecuteEx(new GetRivals(), (err, response) =>
        {
            if (!string.IsNullOrEmpty(response.error))
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
            else
            {
                Debug.Log(response.data);
                mRandomRanks = response.Parse<List<UserRankInfo>>();
                for (int i = 0; i < trans.Length; i++)
                {
                    if (i >= mRandomRanks.Count)
                    {
                        trans[i].gameObject.SetActive(false);
                    }
                    else
                    {
                        trans[i].gameObject.SetActive(true);
                        GetNickNameShow nick = trans[i].Find("label_name").GetComponent<GetNickNameShow>();
                        nick.Show(mRandomRanks[i].SN);
                        UILabel lv = trans[i].Find("label_lv").GetComponent<UILabel>();
                        // The label's cacheText is the format pattern, and the value goes in at
                        // placeholder 0.
                        lv.text = string.Format(lv.cacheText, mRandomRanks[i].Lv);
                        UILabel ranks = trans[i].Find("label_rank").GetComponent<UILabel>();
                        ranks.text = string.Format(ranks.cacheText, mRandomRanks[i].Rank);
                        GetHeadShow head = trans[i].Find("sprite_head").GetComponent<GetHeadShow>();
                        head.Show(mRandomRanks[i].SN);
                    }
                }
            }
        });
        GetRankInfo();
    }

    /// <summary>
    /// Fetches the player's rank record. On success it checks for a promotion, replaces the stored
    /// record, fills the labels and arms or stops the cooldown. The loading window is hidden after
    /// success and after error alike.
    /// </summary>
    void GetRankInfo()
    {
        Client.ExecuteEx(new GetUserRankInfoRequest(), (err, response) =>
        {
            if (!string.IsNullOrEmpty(response.error))
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
            else
            {
                Debug.Log(response.data);
                Debug.Log("+++++++++++++over update info+++++++++++++++++++++++++++++++++");
                RankInfo rankinfo = response.Parse<RankInfo>();
                // The promotion popup appears only when an earlier record exists and the new dan
                // is higher, so the first load never shows it; confirming it opens ScoreStoreWnd.
                if (Singleton<UserInfoManager>.instance.MyRankInfo != null && rankinfo.Dan > Singleton<UserInfoManager>.instance.MyRankInfo.Dan)
                {
                    Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.upDan, () => { Window<ScoreStoreWnd>.instance.Open(); });
                    Debug.Log("++++++update   duan wei la++++++");
                }
                // Stored before the labels below, because they read the stored copy rather than
                // the local variable.
                Singleton<UserInfoManager>.instance.MyRankInfo = rankinfo;

                label_info.text = string.Format(label_info.cacheText,
                    Singleton<UserInfoManager>.instance.MyRankInfo.Time.Month,
                    Singleton<UserInfoManager>.instance.MyRankInfo.Dan);

                // Feats still needed, FeatsMax minus Feats: for example, 100 and 70 show 30.
                label_next.text = (Singleton<UserInfoManager>.instance.MyRankInfo.FeatsMax - Singleton<UserInfoManager>.instance.MyRankInfo.Feats).ToString();

                // When the on-screen countdown finishes, the reset button go_rcd is hidden.
                countdown.voidDelegate = () =>
                {
                    go_rcd.SetActive(false);
                };

                countdown.SetTime(Singleton<UserInfoManager>.instance.MyRankInfo.WaitCD);

                // Option 1 supplies a level threshold; the tips and go_rcd change only when the
                // player's level is at least data.Level.
                GameOptionData data = GameOptionDataManager.Instance.GetNewItem(1);

                // A positive WaitCD shows tip 0 and the reset button and starts the local timer,
                // so the record is fetched again when it expires. Zero or less shows tip 1, hides
                // the button and stops the timer.
                if (Singleton<UserInfoManager>.instance.MyRankInfo.WaitCD > 0)
                {
                    if (data.Level <= Singleton<UserInfoManager>.instance.userInfo.Lv)
                    {
                        if (autoTips != null)
                        {
                            autoTips.ShowTips(0);
                        }
                        if (autoTips1 != null)
                        {
                            autoTips1.ShowTips(0);
                        }
                        go_rcd.SetActive(true);
                    }
                    rankTime = Singleton<UserInfoManager>.instance.MyRankInfo.WaitCD;
                    rankTimeBool = true;
                }
                else
                {
                    if (data.Level <= Singleton<UserInfoManager>.instance.userInfo.Lv)
                    {
                        if (autoTips != null)
                        {
                            autoTips.ShowTips(1);
                        }
                        if (autoTips1 != null)
                        {
                            autoTips1.ShowTips(1);
                        }
                        go_rcd.SetActive(false);
                    }
                    rankTime = 0;
                    rankTimeBool = false;
                }
            }
            Window<DataLoadingWnd>.instance.Hide();
        });
    }

    public string myrankTest;

    /// <summary>
    /// Asks for the player's position and shows the raw reply data in the myrankTest pattern at
    /// placeholder 0.
    /// </summary>
    void LookMyRank()
    {
        Client.ExecuteEx(new GetUserRankRequest(), (err, response) =>
        {
            if (!string.IsNullOrEmpty(response.error))
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
            else
            {
                Window<SystemInfoWnd>.instance.Open(string.Format(myrankTest, response.data));
            }
        });
    }

    void OnClickRefresh()
    {
        InitAll();
    }

    void OnClickLookMyRank()
    {
        LookMyRank();
    }

    void OnClickLookAllRank()
    {
        Window<RankAllWnd>.instance.Open();
    }


    /// <summary>
    /// The clicked object's name must be an integer string, because int.Parse throws on anything
    /// else.
    /// </summary>
    void OnClickSelectCombat(GameObject go)
    {
        curSelectedIndex = int.Parse(go.name);
    }

    /// <summary>
    /// The card group check comes first, then the selection is checked against the loaded rivals.
    /// On success the reply data initialises CombatManager, the static flag is set and combat
    /// loads; the loading window is hidden only on the error path.
    /// </summary>
    void OnClickIntoCombat()
    {

        if (!Window<MainMonoBehavior>.instance.CheckCardGroup())
        {
            return;
        }

        if (curSelectedIndex >= mRandomRanks.Count)
        {
            return;
        }
        UserRankInfo curSelectedUser = mRandomRanks[curSelectedIndex];

        Window<DataLoadingWnd>.instance.Show();
        Client.ExecuteEx(new RankCombatInitRequest(curSelectedUser.SN), (err, response) =>
        {
            Debug.Log("=============== pai ming sai=========================");
            if (string.IsNullOrEmpty(response.error))
            {
                Singleton<CombatManager>.instance.Init(response.data);
                isRankIntoCombat = true;
                Global.OnLoadCombat();
            }
            else
            {
                Window<DataLoadingWnd>.instance.Hide();
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
        });

    }

    /// <summary>
    /// Does nothing until a rank record is loaded. Too few diamonds leads to the recharge prompt;
    /// otherwise, after confirmation, ResetRankCd is sent. On success RCDM is subtracted from
    /// Masonry on this client and only the displayed countdown is set to zero; rankTime keeps
    /// counting and still triggers GetRankInfo.
    /// </summary>
    void OnClickResetCD()
    {
        if (Singleton<UserInfoManager>.instance.MyRankInfo == null)
        {
            return;
        }
        if (Singleton<UserInfoManager>.instance.userInfo.Masonry < Singleton<UserInfoManager>.instance.MyRankInfo.RCDM)
        {
            Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nozuanshi, () =>
            {
                Window<StoreWnd>.instance.OpenRecharge();
            });
        }
        else
        {
            Window<SystemInfoWnd>.instance.Open(string.Format(resetCDsay, Singleton<UserInfoManager>.instance.MyRankInfo.RCDM.ToString()),
                () =>
                {
                    Client.ExecuteEx(new ResetRankCd(), (err, response) =>
                    {
                        if (string.IsNullOrEmpty(response.error))
                        {
                            Singleton<UserInfoManager>.instance.userInfo.Masonry -= Singleton<UserInfoManager>.instance.MyRankInfo.RCDM;
                            countdown.SetTime(0);
                        }
                        else
                        {
                            Window<SystemInfoWnd>.instance.Open(response.error);
                        }
                    });
                });
        }

    }

}
