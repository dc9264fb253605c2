/*
 * Shows a melee entry deck as a grid of EntryCard items, with a detail panel for the selected
 * card. Open shows the local player's deck and OtherCardsShow shows another player's. Both set the
 * header and reward card; then LoadEntryCards fills mCardDatasCache, and Show builds the grid,
 * selects the first card and totals the costs. Close empties the cache and the grid so the next
 * opening starts fresh. From here the player can go back, open the deck settings window, or pay
 * for a new deck, which is then shown card by card in CardsInfoWnd.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

public class EntryAllCardWnd : Window< EntryAllCardWnd>
{
    public delegate void OnBackDelegate();

    /// <summary>
    /// 卡牌的格子
    /// </summary>
    public Transform cardGrid;
    /// <summary>
    /// 卡牌的名字
    /// </summary>
    public UILabel label_name;
    /// <summary>
    /// 攻击力、效果
    /// </summary>
    public UILabel label_atk;
    /// <summary>
    /// 防御力
    /// </summary>
    public UILabel label_def;
    /// <summary>
    /// 费用
    /// </summary>
    public UILabel label_cost;
    /// <summary>
    /// 费用
    /// </summary>
    public UILabel label_infocost;
    /// <summary>
    /// 卡牌
    /// </summary>
    public UISprite sprite_card;
    /// <summary>
    /// 框框
    /// </summary>
    public UISprite sprite_kuang;
    /// <summary>
    /// 卡牌类型
    /// </summary>
    public UISprite sprite_type;
    /// <summary>
    /// 卡牌类型
    /// </summary>
    public UILabel label_type;
    /// <summary>
    /// 效果
    /// </summary>
    public UILabel label_useinfo;
    /// <summary>
    /// 种族
    /// </summary>
    public UILabel label_race;
    /// <summary>
    /// 玩家卡牌
    /// </summary>
    public UIGrid grid;
    /// <summary>
    /// 生命
    /// </summary>
    public UILabel label_hp;
    /// <summary>
    /// 费用
    /// </summary>
    public UILabel label_costtotal;

    public UILabel label_username;
    public UILabel label_lv;
    /// <summary>
    /// Play-time texts assigned in the inspector; Open picks one of them by weekday.
    /// </summary>
    public string wednesdayinfo;
    public string Saturdayinfo;

    public UILabel label_playtime;
    public GameObject go_button_change;
    public GameObject go_button_setting;
    public Transform go_reward;
    public GetHeadShow headshow;

    /// <summary>
    /// Card data for the deck on screen, in deck order, with unknown ids dropped; LoadEntryCards
    /// fills it and only Close empties it.
    /// </summary>
    List<CardData> mCardDatasCache = new List<CardData>();
    /// <summary>
    /// Open sets this and Close clears it, so a second Open while the window is shown does nothing.
    /// </summary>
    bool isOpen = false;
    SmartInt mHp;
    /// <summary>
    /// Card id whose entry gets the go_reward marker in Show.
    /// </summary>
    SmartInt mRewardCard;
    /// <summary>
    /// One-shot back action supplied by OtherCardsShow; when it is null, going back opens
    /// MeleeMainWnd instead.
    /// </summary>
    OnBackDelegate mBackDelegate;

    //==================================================
    void Start()
    {
        // The reward marker stays hidden until Show finds the reward card in the deck.
        UIHelper.SetActive(go_reward.gameObject, false);
    }

    /// <summary>
    /// 打开
    /// </summary>
    public void Open()
    {
        if (isOpen)
        {
            return;
        }
        isOpen = true;
        // The loading window is hidden again at the end of Show.
        DataLoadingWnd.instance.Show();

        // DayOfWeek runs from Sunday = 0 to Saturday = 6, so Thursday, Friday and Saturday get
        // Saturdayinfo, and Sunday through Wednesday get wednesdayinfo.
        if (System.DateTime.Now.DayOfWeek > DayOfWeek.Wednesday)
        {
            label_playtime.text = Saturdayinfo;
        }
        else
        {
            label_playtime.text = wednesdayinfo;
        }
        mHp = MeleeManager.instance.meleePlayer.Hp;
        mRewardCard = MeleeManager.instance.meleePlayer.RewardCard;
        label_username.text = UserInfoManager.instance.userInfo.NickName;
        label_lv.text = UserInfoManager.instance.userInfo.Lv.ToString();
        headshow.InitHead((int)UserInfoManager.instance.userInfo.Head);
        // The change and setting buttons appear only for the player's own deck; OtherCardsShow
        // hides them.
        UIHelper.SetActive(go_button_change, true);
        UIHelper.SetActive(go_button_setting, true);
        LoadEntryCards(MeleeManager.instance.meleePlayer.Cards, 0);

        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }


    /// <summary>
    /// 关闭
    /// </summary>
    void Close()
    {
        UIHelper.SetActive(go_reward.gameObject, false);
        // Show may parent go_reward to an entry card, so it is moved back out before the cards are
        // destroyed; otherwise it would be destroyed with them.
        go_reward.parent = grid.transform.parent;
        isOpen = false;
        mCardDatasCache.Clear();
        foreach (Transform child in grid.transform)
        {
            Destroy(child.gameObject, 0.5f);
        }

        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }

    /// <summary>
    /// 点击返回按钮
    /// </summary>
    void OnClickBack()
    {
        if(mBackDelegate!=null)
        {
            mBackDelegate();
            mBackDelegate = null;
        }
        else
        {
            MeleeMainWnd.instance.Open();
        }
        
        Close();
    }

    /// <summary>
    /// 卡组点动
    /// </summary>
    void OnClickSetting()
    {
        EntryCardGroupSettingWnd.instance.Open();
        Close();
    }

    /// <summary>
    /// 点击切换
    /// </summary>
    void OnClickChange()
    {
        // The price rises by 50 for each earlier change: ChangeCount 0 costs 50, and ChangeCount 2
        // costs 50 * 2 + 50 = 150.
        int money = (int)MeleeManager.instance.meleePlayer.ChangeCount * 50 + 50;
        if ((int)UserInfoManager.instance.userInfo.Masonry < money)
        {
            // Without enough Masonry, a message is shown, and its callback opens the recharge page
            // of the store.
            SystemInfoWnd.instance.Open(MainMonoBehavior.instance.nozuanshi, () =>
            {

                StoreWnd.instance.OpenRecharge();
            });
            return;
        }
        MeleeMainWnd meleemain = MeleeMainWnd.instance;
        // Asks the player to confirm, with the price put into meleemain.baomingfei; the request is
        // sent only from the confirm callback.
        SystemInfoWnd.instance.Open(string.Format(meleemain.baomingfei, money),
           () =>
           {
               Client.ExecuteEx(new ChangeMeleeCardgroup(), (err, response) =>
               {
                   // An empty response.error means success; any other value is shown to the player
                   // and nothing changes locally.
                   if (string.IsNullOrEmpty(response.error))
                   {
                       Close();
                       Debug.Log(response.data);
                       UserInfo userInfo = UserInfoManager.instance.userInfo;
                       // The client takes the price off the local balance, and the player returned
                       // in the response replaces meleePlayer.
                       userInfo.Masonry -= money;
                       MeleeManager.instance.meleePlayer = response.Parse<MeleePlayer>();
                       // The callback is set before CardsInfoWnd opens, so that when the last new
                       // card there is dismissed, the deck settings window opens.
                       CardsInfoWnd.instance.closeDelegate = () =>
                       {
                           EntryCardGroupSettingWnd.instance.Open();
                       };
                       CardsInfoWnd.instance.Open(MeleeManager.instance.meleePlayer.Group);

                   }
                   else
                   {
                       SystemInfoWnd.instance.Open(response.error);
                   }
               });
           });
    }

    /// <summary>
    /// 查看
    /// </summary>
    void OnClickLook(GameObject go, bool selected)
    {
        EntryCard entryCard = go.GetComponent<EntryCard>();
        // The gold frame follows selection both on and off, but the detail panel updates only when
        // a card becomes selected.
        entryCard.sprite_selectedkuang.enabled = selected;
        if (selected)
        {
            ShowCardInfo(entryCard.mCardData);
        }
    }


    /// <summary>
    /// 更新信息
    /// </summary>
    void UpdateInfo()
    {
        // HP is always shown as full, as mHp/mHp.
        label_hp.text = mHp + "/" + mHp;
        int cost = 0;
        // Total cost is the sum over the loaded cards: costs of 3, 5 and 2 show 10.
        foreach (CardData cd in mCardDatasCache)
        {
            cost += cd.Cost;
        }
        label_costtotal.text = cost.ToString();
    }

    /// <summary>
    /// 显示卡牌信息
    /// </summary>
    /// <param name="cd"></param>
    void ShowCardInfo(CardData cd)
    {
        label_name.text = cd.Name;
        label_type.text = cd.GetTypeInfo();
        label_useinfo.text = cd.GetEffectInfo();
        label_race.text = cd.GetRaceInfo();

        // This branch relies on CardDataType order: values up to Monster are monsters, values up
        // to MagicSpell are magic, and anything higher is treated as a trap.
        if (cd.Type <= (int)CardDataType.Monster)
        {
            SetMonsterCardDisplay();
            // The star row moves left 5 units for each star past the first: a 4-star monster gets
            // x = 5 - 15 = -10, and a 4-star magic or trap card gets x = -15.
            cardGrid.transform.localPosition = new Vector3(5 + (cd.Star - 1) * -5, 69, 0);
            label_atk.text = string.Format(label_atk.cacheText, cd.Atk);
            label_def.text = string.Format(label_def.cacheText, cd.Def);
            sprite_kuang.spriteName = "Monster_kuang";
        }
        else if (cd.Type <= (int)CardDataType.MagicSpell)
        {
            SetMagicTrapCardDisplay();
            cardGrid.transform.localPosition = new Vector3((cd.Star - 1) * -5, 69, 0);
            sprite_kuang.spriteName = "magic_kuang";
        }
        else
        {
            SetMagicTrapCardDisplay();
            cardGrid.transform.localPosition = new Vector3((cd.Star - 1) * -5, 69, 0);
            sprite_kuang.spriteName = "xianjing_kuang";
        }


        // The first Star children of cardGrid are shown and the rest are hidden; stars beyond the
        // child count are not shown.
        for (int i = 0; i < cardGrid.childCount; i++)
        {
            if (cd.Star > i)
            {
                UIHelper.SetActive(cardGrid.GetChild(i).gameObject, true);
            }
            else
            {
                UIHelper.SetActive(cardGrid.GetChild(i).gameObject, false);
            }
        }

        // Both cost labels are optional and are skipped when they are not assigned.
        if (label_cost != null)
        {
            label_cost.text = string.Format(label_cost.cacheText, cd.Cost);
        }
        if (label_infocost != null)
        {
            label_infocost.text = cd.Cost + "";
        }

        cd.Setting(sprite_card, sprite_kuang, sprite_type);
    }

    /// <summary>
    /// 设置怪兽卡牌显示
    /// </summary>
    void SetMonsterCardDisplay()
    {
        label_atk.gameObject.SetActive(true);
        label_def.gameObject.SetActive(true);
        sprite_type.gameObject.SetActive(true);
        sprite_card.transform.localPosition = new Vector3(1, -15, 1);
    }

    /// <summary>
    /// 设置魔法陷阱显示
    /// </summary>
    void SetMagicTrapCardDisplay()
    {
        label_atk.gameObject.SetActive(false);
        label_def.gameObject.SetActive(false);
        sprite_type.gameObject.SetActive(false);
        sprite_card.transform.localPosition = new Vector3(0, -2, 1);
    }

    /// <summary>
    /// 显示
    /// </summary>
    void Show()
    {
       
        for (int i = 0; i < mCardDatasCache.Count; i++)
        {
            // Each card data gets a new EntryCard, whose own Start draws it from mCardData, so
            // mCardData must be set here before the next frame.
            EntryCard entryCard = EntryCard.Create();
            entryCard.transform.parent = grid.transform;
            // Names are the zero-padded index, such as 0007, so sorting by name keeps deck order.
            entryCard.transform.name = i.ToString("D4");
            entryCard.transform.localScale = Vector3.one;
            entryCard.transform.localPosition = new Vector3(0f, 0f, -1.0f);
            SmartInt cardId = mCardDatasCache[i].ID;
            entryCard.mCardData = mCardDatasCache[i];
            // OnClickLook receives both selection and deselection of this entry.
            UIHelper.Register(entryCard.gameObject).onSelect = OnClickLook;
            UIHelper.SetActive(entryCard.sprite_selected.gameObject, false);
            UIHelper.SetActive(entryCard.sprite_notselected.gameObject, false);
            // The first card is selected and shown at once, so the detail panel is filled whenever
            // the deck has cards.
            if (i == 0)
            {
                UICamera.selectedObject = entryCard.gameObject;
                OnClickLook(entryCard.gameObject,true);
            }
            // The reward marker is reparented to the matching card and centred on it; if several
            // cards match, it ends up on the last one.
            if((int)cardId == (int)mRewardCard)
            {
                UIHelper.SetActive(go_reward.gameObject, true);
                go_reward.parent = entryCard.transform;
                go_reward.localPosition = Vector3.zero;
            }
        }
        // repositionNow lays the grid out on its next update, after which the scroll panel springs
        // to x = 40 and keeps its y and z.
        grid.repositionNow = true;
        DataLoadingWnd.instance.Hide();
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
        SpringPanel.Begin(grid.transform.parent.gameObject,new Vector3(40f,grid.transform.parent.localPosition.y, grid.transform.parent.localPosition.z), 10f);
        UpdateInfo();
    }

    /// <summary>
    /// 查看卡组
    /// </summary>
    /// <param name="cards"></param>
    /// <param name="index"></param>
    void LoadEntryCards(List<SmartInt> cards, int index)
    {
        // Loads cards recursively; an unknown id is skipped, so Show still runs.
        if (index >= cards.Count)
        {
            Show();
            return;
        }
        // The recursion depth equals the number of ids, with one call per card.
        SmartInt id = cards[index];
        CardData data = CardDataManager.Instance.GetNewItem((int)id);
        if (data != null)
        {
            mCardDatasCache.Add(data);
        }
        LoadEntryCards(cards, ++index);
    }

    /// <summary>
    /// Shows another player's deck from the given values instead of MeleeManager, without touching
    /// isOpen or showing the loading window; pressing back then runs callback once.
    /// </summary>
    public void OtherCardsShow(List<SmartInt> cards, string username,SmartInt head,SmartInt lv,SmartInt rewardcard,SmartInt hp, OnBackDelegate callback)
    {
        mBackDelegate = callback;
        mHp = hp;
        mRewardCard = rewardcard;
        label_username.text = username;
        label_lv.text = lv.ToString();
        headshow.InitHead((int)head);
        UIHelper.SetActive(go_button_change, false);
        UIHelper.SetActive(go_button_setting, false);
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
        LoadEntryCards(cards, 0);
    }
}
