/*
 * Request types for the score-exchange API send the dan, and for purchases also the offer id, as
 * string parameters. Alongside them are the offer model and the store window. The dan selector
 * writes curDan through SetSelectorCardDan, and LateUpdate sees that it differs from the cached
 * dan and calls ChangeDan; changeDaning keeps fetches from overlapping. Each reply replaces
 * mCardExchangeDatas, and UpdateAll redraws the tiles and the detail pane. Refresh and buy work
 * only on the player's own dan, and buying in isNengliang mode uses its own request and leaves the
 * window on success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 请求获得对应段位信息
/// </summary>
class GetScoreExchangesRequest : ApiRequest
{
    /// <summary>
    /// Sent as the dan parameter in string form.
    /// </summary>
    private SmartInt mDan;

    public GetScoreExchangesRequest(SmartInt dan)
        : base("get_score_exchanges")
    {
        mDan = dan;
    }

    public override void GetApiParams(IDictionary<string, string> dict)
    {
        dict["dan"] = mDan.ToString();
    }
}

/// <summary>
/// 刷新对应段位信息
/// </summary>
class RefreshScoreExchangesRequest : ApiRequest
{
    private SmartInt mDan;

    public RefreshScoreExchangesRequest(SmartInt dan)
        : base("refresh_score_exchanges")
    {
        mDan = dan;
    }

    public override void GetApiParams(IDictionary<string, string> dict)
    {
        dict["dan"] = mDan.ToString();
    }
}

/// <summary>
/// 获得刷新需要的钻石数
/// </summary>
class GetRefreshNeedMasonryRequest : ApiRequest
{
    private SmartInt mDan;
    public GetRefreshNeedMasonryRequest(SmartInt dan)
        : base("get_refresh_needmasonry")
    {
        mDan = dan;
    }

    public override void GetApiParams(IDictionary<string, string> dict)
    {
        dict["dan"] = mDan.ToString();
    }
}

/// <summary>
/// 购买卡牌
/// </summary>
class BuyScoreItemRequest : ApiRequest
{

    private SmartInt mDan;
    private SmartInt mId;

    public BuyScoreItemRequest(SmartInt dan, SmartInt id)
        : base("buy_score_item")
    {
        mDan = dan;
        mId = id;
    }

    public override void GetApiParams(IDictionary<string, string> dict)
    {
        dict["dan"] = mDan.ToString();
        dict["id"] = mId.ToString();
    }
}

/// <summary>
/// 购买卡牌
/// </summary>
class NengliangBuyScoreItemRequest : ApiRequest
{

    private SmartInt mDan;
    private SmartInt mId;

    public NengliangBuyScoreItemRequest(SmartInt dan, SmartInt id)
        : base("nengliang_buy_score_item")
    {
        mDan = dan;
        mId = id;
    }

    public override void GetApiParams(IDictionary<string, string> dict)
    {
        dict["dan"] = mDan.ToString();
        dict["id"] = mId.ToString();
    }
}


/// <summary>
/// One offer as parsed from a reply: ID names it in purchase requests, Score is its price, and Card
/// is the card id looked up in CardDataManager.
/// </summary>
public class CardExchangeData
{
    public SmartInt ID
    {
        get;
        set;
    }

    public SmartInt Score
    {
        get;
        set;
    }

    public SmartInt Card
    {
        get;
        set;
    }
}

public class ScoreStoreWnd : Window<ScoreStoreWnd>
{

    /// <summary>
    /// Dan whose offers are shown, counted from 1; the selector index plus one.
    /// </summary>
    public SmartInt curDan;

    /// <summary>
    /// Static mode flag. When it is set, tiles show free_pan, the detail price reads 0 and buying
    /// uses NengliangBuyScoreItemRequest; OnClickBack clears it and returns to StoreWnd.
    /// </summary>
    public static bool isNengliang = false;

    /// <summary>
    /// Null until the first fetch; InitAll uses that to choose between redrawing and fetching.
    /// </summary>
    private List<CardExchangeData> mCardExchangeDatas;
    public ScoreStoreItem[] scoreItems;

    public UILabel label_name;
    public UILabel label_score;
    public UILabel label_type;
    public UILabel label_useinfo;
    public UILabel label_race;
    public UILabel label_infocost;

    public UISprite sprite_mincard;

    public string needMasonrySay;

    public string buyScoreItemSay;
    public string buyScoreItemSuccessSay;

    public string dontRefreshSay;
    public string dontBuySay;
    public string nengliangSay;

    public SelectorDrag danSelectorDrag;

    public GameObject description;

    private ScoreStoreItem mCurrentScoreStoreItem;
    /// <summary>
    /// The dan most recently handed to ChangeDan; LateUpdate compares it with curDan.
    /// </summary>
    private SmartInt mCacheSelectorCardDan;
    private bool changeDaning = false;
    private bool isClickBuy;

    /// <summary>
    /// Sends every tile's select event to OnCardSeleted.
    /// </summary>
    public override void OnAwkae()
    {
        base.OnAwkae();

        foreach (ScoreStoreItem item in scoreItems)
        {
            UIHelper.Register(item.gameObject).onSelect = OnCardSeleted;
        }
    }

    public override void vOnDestroy()
    {
        base.vOnDestroy();
    }

    /// <summary>
    /// Starts with the player's current dan, read straight from MyRankInfo, so a rank record must
    /// already be loaded.
    /// </summary>
    public void Open()
    {
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
        StartCoroutine(InitAll(Singleton<UserInfoManager>.instance.MyRankInfo.Dan));
    }

    IEnumerator DeleyOpen()
    {
        yield return new WaitForSeconds(0.3f);
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }

    void OnClickBack()
    {
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
        if (isNengliang)
        {
            isNengliang = false;
            Window<StoreWnd>.instance.OpenStore();
        }
    }

    void Start()
    {
        UIHelper.SetActive(description, false);
        danSelectorDrag.Bind(SetSelectorCardDan);
    }

    /// <summary>
    /// Shows the detail pane and sets the tile's highlight; a deselect event clears the highlight
    /// but still fills the details from that tile.
    /// </summary>
    void OnCardSeleted(GameObject go, bool seleted)
    {
        UIHelper.SetActive(description, true);
        mCurrentScoreStoreItem = go.GetComponent<ScoreStoreItem>();
        mCurrentScoreStoreItem.Select(seleted);
        ShowSeletedCardInfo();
    }

    void ShowSeletedCardInfo()
    {
        label_score.text = string.Format(label_score.cacheText, mCurrentScoreStoreItem.cardExchageData.Score.ToString());

        // In nengliang mode the price shown is overridden with 0.
        if (isNengliang)
        {
            label_score.text = "0";
        }

        label_name.text = mCurrentScoreStoreItem.carddata.Name;
        label_type.text = mCurrentScoreStoreItem.carddata.GetTypeInfo();
        label_useinfo.text = mCurrentScoreStoreItem.carddata.GetEffectInfo();
        label_race.text = mCurrentScoreStoreItem.carddata.GetRaceInfo();
        label_infocost.text = mCurrentScoreStoreItem.carddata.Cost.ToString();
        sprite_mincard.spriteName = mCurrentScoreStoreItem.carddata.GetIconName();
        sprite_mincard.atlas = mCurrentScoreStoreItem.carddata.GetHeadAtlas();
        sprite_mincard.MakePixelPerfect();
        // Scaled after MakePixelPerfect, so the final size is 1.1 times the native size.
        sprite_mincard.transform.localScale *= 1.1f;
    }

    public void SetSelectorCardDan(int index)
    {
        // Selector index 0 maps to dan 1; index 2 gives dan 3.
        curDan = index + 1;
    }

    /// <summary>
    /// Fetches the offers for curDan. changeDaning is cleared after success and after error, so
    /// LateUpdate can fetch again.
    /// </summary>
    void ChangeDan()
    {
        Client.ExecuteEx(new GetScoreExchangesRequest(curDan), (err, response) =>
        {
            if (!string.IsNullOrEmpty(response.error))
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
            else
            {
                Debug.Log(response.data);
                mCardExchangeDatas = response.Parse<List<CardExchangeData>>();
                UpdateAll();
            }
            changeDaning = false;
        });
    }

    /// <summary>
    /// Fills the slots in order and hides extras, then selects slot 0; an empty offer list hides
    /// the details and shows no card.
    /// </summary>
    void UpdateAll()
    {
        for (int i = 0; i < scoreItems.Length; i++)
        {
            if (i >= mCardExchangeDatas.Count)
            {
                scoreItems[i].SetCardExchangeData(null);
            }
            else
                scoreItems[i].SetCardExchangeData(mCardExchangeDatas[i]);
        }

        UIHelper.SetActive(description, mCardExchangeDatas.Count > 0);
        // Slot 0 becomes the selected object and current tile even when the list is empty.
        mCurrentScoreStoreItem = scoreItems[0];
        UICamera.selectedObject = mCurrentScoreStoreItem.gameObject;
        mCurrentScoreStoreItem.Select(true);
        if (mCardExchangeDatas.Count > 0)
        {
            ShowSeletedCardInfo();
        }
    }

    /// <summary>
    /// Checks for a dan change once per frame. If curDan changes while a fetch is running, the
    /// cache still holds the older dan, so a new fetch starts once the flag clears.
    /// </summary>
    void LateUpdate()
    {
        if (curDan != mCacheSelectorCardDan && !changeDaning)
        {
            mCacheSelectorCardDan = curDan;
            changeDaning = true;
            ChangeDan();
        }
    }

    /// <summary>
    /// Waits one frame, then sets curDan and points the selector at index dan − 1. Data already
    /// loaded is redrawn; otherwise it is fetched.
    /// </summary>
    private IEnumerator InitAll(SmartInt dan)
    {
        yield return new WaitForSeconds(0.0f);
        curDan = dan;
        danSelectorDrag.SetInitSelect(dan - 1);

        if (mCardExchangeDatas != null)
        {
            UpdateAll();
        }
        else
        {
            ChangeDan();
        }
    }

    /// <summary>
    /// Only for the player's own dan. It asks for the cost, asks the player to confirm, then
    /// refreshes; an unparsable cost leaves needMasonry at 0. The outer Hide runs as soon as the
    /// cost reply is handled, and the refresh step shows and hides the loading window itself. On
    /// success the cost is subtracted on this client and the tiles are redrawn.
    /// </summary>
    void OnClickRefresh()
    {
        if (Singleton<UserInfoManager>.instance.MyRankInfo.Dan != curDan)
        {
            Window<SystemInfoWnd>.instance.Open(dontRefreshSay);
            return;
        }
        Window<DataLoadingWnd>.instance.Show();
        Client.ExecuteEx(new GetRefreshNeedMasonryRequest(curDan), (err, response) =>
        {
            if (!string.IsNullOrEmpty(response.error))
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
            else
            {
                int needMasonry = 0;
                int.TryParse(response.data, out needMasonry);
                if (Singleton<UserInfoManager>.instance.userInfo.Masonry < needMasonry)
                {
                    Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nozuanshi, () =>
                    {
                        Window<StoreWnd>.instance.OpenRecharge();
                    });
                }
                else
                {
                    Window<SystemInfoWnd>.instance.Open(string.Format(needMasonrySay, needMasonry), () =>
                    {
                        Window<DataLoadingWnd>.instance.Show();
                        Client.ExecuteEx(new RefreshScoreExchangesRequest(curDan), (err2, response2) =>
                        {
                            if (!string.IsNullOrEmpty(response2.error))
                            {
                                Window<SystemInfoWnd>.instance.Open(response2.error);
                            }
                            else
                            {
                                Debug.Log(response2.data);
                                mCardExchangeDatas = response2.Parse<List<CardExchangeData>>();
                                Singleton<UserInfoManager>.instance.userInfo.Masonry -= needMasonry;
                                UpdateAll();
                            }
                            Window<DataLoadingWnd>.instance.Hide();
                        });
                    });
                }
            }
            Window<DataLoadingWnd>.instance.Hide();
        });
    }

    /// <summary>
    /// Only for the player's own dan; isClickBuy blocks repeats until a reply arrives or the player
    /// cancels. A normal purchase subtracts Score from MyRankInfo.Score and adds the card id to
    /// Cards and NewCards.
    /// </summary>
    void OnClickBuy()
    {
        if (Singleton<UserInfoManager>.instance.MyRankInfo.Dan != curDan)
        {
            Window<SystemInfoWnd>.instance.Open(dontBuySay);
            return;
        }

        if (isClickBuy)
        {
            return;
        }

        isClickBuy = true;

        if (isNengliang)
        {
            Window<SystemInfoWnd>.instance.Open(nengliangSay, () =>
            {
                Client.ExecuteEx(new NengliangBuyScoreItemRequest(curDan, mCurrentScoreStoreItem.cardExchageData.ID), (err, response) =>
                {
                    if (!string.IsNullOrEmpty(response.error))
                    {
                        Window<SystemInfoWnd>.instance.Open(response.error);
                    }
                    else
                    {
                        Debug.Log("===========nengliang succes============");
                        // NengliangCard is zeroed, then OnClickBack clears isNengliang and opens
                        // StoreWnd. mCurrentScoreStoreItem is unchanged by this, so the card added
                        // afterwards is the one bought.
                        Singleton<UserInfoManager>.instance.cardGroupData.NengliangCard = 0;
                        OnClickBack();
                        Singleton<UserInfoManager>.instance.cardGroupData.Cards.Add(mCurrentScoreStoreItem.cardExchageData.Card);
                        Singleton<UserInfoManager>.instance.cardGroupData.NewCards.Add(mCurrentScoreStoreItem.cardExchageData.Card);
                    }
                    isClickBuy = false;
                });
            }, () =>
            {
                isClickBuy = false;
            });
        }
        else
        {
            Window<SystemInfoWnd>.instance.Open(string.Format(buyScoreItemSay, mCurrentScoreStoreItem.cardExchageData.Score), () =>
            {
                Client.ExecuteEx(new BuyScoreItemRequest(curDan, mCurrentScoreStoreItem.cardExchageData.ID), (err, response) =>
                {
                    if (!string.IsNullOrEmpty(response.error))
                    {
                        Window<SystemInfoWnd>.instance.Open(response.error);
                    }
                    else
                    {
                        Window<SystemInfoWnd>.instance.Open(buyScoreItemSuccessSay);
                        Singleton<UserInfoManager>.instance.MyRankInfo.Score -= mCurrentScoreStoreItem.cardExchageData.Score;
                        Singleton<UserInfoManager>.instance.cardGroupData.Cards.Add(mCurrentScoreStoreItem.cardExchageData.Card);
                        Singleton<UserInfoManager>.instance.cardGroupData.NewCards.Add(mCurrentScoreStoreItem.cardExchageData.Card);
                    }
                    isClickBuy = false;
                });
            }, () =>
            {
                isClickBuy = false;
            });
        }
    }
}
