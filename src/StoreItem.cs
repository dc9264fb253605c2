using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One offer in StoreWnd: a card pack (StoreData) bought with the currency of its Consume, or a
/// gem top-up (RechargeData) paid through the SDK.
/// </summary>
public class StoreItem : MonoBehaviour
{
    /// <summary>
    /// StoreData ID of the last pack bought; CardListWnd shows its dictionary button only for packs
    /// 2 and 4.
    /// </summary>
    public static int buyId;

    /// <summary>
    /// Energy cards in the last pack bought; CardListWnd clears it when it closes or trades them
    /// for gems.
    /// </summary>
    public static int nengLiangCards;

    public UILabel label_name;
    public UILabel label_description;
    public UILabel label_price;
    public UISprite sprite_icon;
    public UISprite sprite_consume;

    private StoreData mStoreData;
    private RechargeData mRechargeData;
    private bool onclickbuy = false;

    public static StoreItem Create(StoreData data)
    {
        StoreItem item = Create();
        item.mStoreData = data;
        return item;
    }

    public static StoreItem Create(RechargeData data)
    {
        StoreItem item = Create();
        item.mRechargeData = data;
        return item;
    }

    static StoreItem Create()
    {
        GameObject go = Instantiate(Resources.Load("StoreItem")) as GameObject;
        return go.GetComponent<StoreItem>();
    }

    void Start()
    {
        SpriteInfoBase icon = null;
        if (mStoreData != null)
        {
            label_name.text = mStoreData.Name;
            label_description.text = mStoreData.Description;
            label_price.text = mStoreData.Consume.Num.ToString();
            sprite_consume.spriteName = ConsumeData.GetIcon(mStoreData.Consume.ID);
            icon = mStoreData.Icon;
        }
        else
        {
            label_name.text = mRechargeData.Title;
            label_description.text = mRechargeData.Description;
            label_price.text = mRechargeData.Price.ToString();
            icon = mRechargeData.Icon;
        }
        // A blank icon cell leaves the prefab's sprite.
        if (icon != null)
        {
            sprite_icon.atlas = Singleton<AtlasPool>.instance.GetAtlas(icon.Atlas);
            sprite_icon.spriteName = icon.Name;
        }
    }

    void OnClick()
    {
        if (mRechargeData != null)
        {
            // The gems are credited later, when the server reports the payment (CheckRecharge).
            Window<MainMonoBehavior>.instance.RechargeMasonry(mRechargeData.Masonry, mRechargeData.PID, mRechargeData.Price, mRechargeData.Title);
        }
        else
        {
            Buy();
        }
    }

    /// <summary>
    /// The balance is checked locally first; the price is taken and the cards are added only after
    /// the server answers. The cards then show in CardListWnd, whose keep-buying button buys this
    /// pack again.
    /// </summary>
    void Buy()
    {
        if (onclickbuy)
        {
            return;
        }
        UserInfo userInfo = Singleton<UserInfoManager>.instance.userInfo;
        ConsumeData consume = mStoreData.Consume;
        if (consume.ID == (int)PropsType.Masonry && userInfo.Masonry < consume.Num)
        {
            Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nozuanshi, () =>
            {
                Window<StoreWnd>.instance.OpenRecharge();
            });
            return;
        }
        if (consume.ID == (int)PropsType.Gold && userInfo.Gold < consume.Num)
        {
            Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nojinbi);
            return;
        }
        onclickbuy = true;
        Client.ExecuteEx(new BuyStoreItemRequest(mStoreData.ID), (err, response) =>
        {
            onclickbuy = false;
            if (!string.IsNullOrEmpty(response.error))
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
                return;
            }
            Debug.Log(response.data);
            List<SmartInt> cards = response.Parse<List<SmartInt>>();
            if (cards == null)
            {
                return;
            }
            if (consume.ID == (int)PropsType.Masonry)
            {
                userInfo.Masonry -= consume.Num;
            }
            else if (consume.ID == (int)PropsType.Gold)
            {
                userInfo.Gold -= consume.Num;
            }
            buyId = mStoreData.ID;
            nengLiangCards = 0;
            CardGroupData cardGroupData = Singleton<UserInfoManager>.instance.cardGroupData;
            foreach (SmartInt id in cards)
            {
                // Energy cards fill the energy bar instead of joining the owned cards.
                CardData cd = CardDataManager.Instance.GetNewItem(id);
                if (cd != null && cd.Type == (int)CardType.NengliangCard)
                {
                    nengLiangCards++;
                }
                else
                {
                    cardGroupData.Cards.Add(id);
                    cardGroupData.NewCards.Add(id);
                }
            }
            cardGroupData.NengliangCard += nengLiangCards;
            Window<CardListWnd>.instance.Open(cards, Buy);
        });
    }
}
