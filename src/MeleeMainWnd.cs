using UnityEngine;

/// <summary>
/// Main window of the Melee scene: the entry to the bracket and to the player's own melee deck.
/// Back returns to the hub, where SportsWnd.isIntoMeleeWnd (set on the way in) reopens SportsWnd.
/// </summary>
public class MeleeMainWnd : Window<MeleeMainWnd>
{
    /// <summary>
    /// Confirmation text for paying gems; {0} is the price. EntryAllCardWnd uses it for the reroll.
    /// </summary>
    public string baomingfei;

    /// <summary>
    /// Fetched on Start; null until the reply arrives.
    /// </summary>
    public MeleeInfo meleeinfo;

    /// <summary>
    /// The last winner's name and the prize; label_reward's text is the format, {0} the prize.
    /// </summary>
    public GetNickNameShow label_winner;
    public UILabel label_reward;

    void Start()
    {
        Open();
        Client.ExecuteEx(new GetMeleeInfoRequest(), (err, response) =>
        {
            if (string.IsNullOrEmpty(response.error))
            {
                Debug.Log(response.data);
                meleeinfo = response.Parse<MeleeInfo>();
                label_winner.Show(meleeinfo.Winner);
                label_reward.text = string.Format(label_reward.cacheText, meleeinfo.Reward);
            }
            else
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
        });
    }

    public void Open()
    {
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }

    public void Close()
    {
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }

    void OnClickBack()
    {
        Close();
        Global.OnLoadMainUI();
    }

    /// <summary>
    /// EntryInfoWnd closes this window itself once the bracket has loaded.
    /// </summary>
    void OnClickEntryInfo()
    {
        Window<EntryInfoWnd>.instance.Open();
    }

    /// <summary>
    /// With a drawn deck this opens the deck view (joined) or the deck setting (not joined yet).
    /// Without one (a later visit), a joined player's deck is fetched and shown as the bracket shows
    /// an entrant's; a player who has not joined pays the entry fee to draw the card pool, which
    /// is shown card by card before the deck setting opens, as after a reroll.
    /// </summary>
    void OnClickCardGroup()
    {
        if (meleeinfo == null)
        {
            return;
        }
        if (Singleton<MeleeManager>.instance.meleePlayer != null)
        {
            Close();
            if (meleeinfo.Join)
            {
                Window<EntryAllCardWnd>.instance.Open();
            }
            else
            {
                Window<EntryCardGroupSettingWnd>.instance.Open();
            }
            return;
        }
        if (meleeinfo.Join)
        {
            UserInfo user = Singleton<UserInfoManager>.instance.userInfo;
            Client.ExecuteEx(new GetPlayerCards(user.SN), (err, response) =>
            {
                if (string.IsNullOrEmpty(response.error))
                {
                    EventPlayerInfo info = response.Parse<EventPlayerInfo>();
                    Close();
                    Window<EntryAllCardWnd>.instance.OtherCardsShow(info.cards, user.NickName, user.Head, info.lv, info.rewardcard, info.hp, null);
                }
                else
                {
                    Window<SystemInfoWnd>.instance.Open(response.error);
                }
            });
            return;
        }
        int money = meleeinfo.Fee;
        if (Singleton<UserInfoManager>.instance.userInfo.Masonry < money)
        {
            Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nozuanshi, () =>
            {
                Window<StoreWnd>.instance.OpenRecharge();
            });
            return;
        }
        Window<SystemInfoWnd>.instance.Open(string.Format(baomingfei, money), () =>
        {
            Client.ExecuteEx(new ChangeMeleeCardgroup(), (err, response) =>
            {
                if (string.IsNullOrEmpty(response.error))
                {
                    Debug.Log(response.data);
                    // The fee is taken locally, as the reroll does, not read back from the reply.
                    Singleton<UserInfoManager>.instance.userInfo.Masonry -= money;
                    Singleton<MeleeManager>.instance.meleePlayer = response.Parse<MeleePlayer>();
                    Close();
                    Window<CardsInfoWnd>.instance.closeDelegate = () =>
                    {
                        Window<EntryCardGroupSettingWnd>.instance.Open();
                    };
                    Window<CardsInfoWnd>.instance.Open(Singleton<MeleeManager>.instance.meleePlayer.Group);
                }
                else
                {
                    Window<SystemInfoWnd>.instance.Open(response.error);
                }
            });
        });
    }
}
