/*
 * Builds the card grid for deck building. Open shows the loading window and, after half a second,
 * loads each card id in CardGroupWnd's mGroup into mCardDatasCache. ShowBySelector then filters
 * that cache by the type and star selectors into mCardDatas, sorts it, and Show lays out one slot
 * for each step up to the last playerCounts value. The three SelectorDrag controls rebuild the
 * grid through ShowBySelector whenever they change. Deck state such as mGroup, mCardGroupData,
 * playerCounts and currentCost lives on CardGroupWnd; this panel reads it and writes currentCost.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 卡包组卡界面
/// </summary>
public class CardGroupPanel : Window<CardGroupPanel>
{
    public UIGrid grid;
    public Transform cardGrid;
    public UILabel label_name;
    public UILabel label_atk;
    public UILabel label_def;
    public UILabel label_cost;
    public UISprite sprite_card;
    public UISprite sprite_kuang;
    public UISprite sprite_type;
    public UILabel label_type;
    public UILabel label_useinfo;
    public UILabel label_race;
    public UILabel label_infocost;
    public UILabel label_kazu;
    public UILabel label_zhandouli;
    public UILabel label_chuzhankashu;
    public UILabel label_cardcount;
    public UISprite sprite_kazucomplete;

    /// <summary>
    /// -1 means nothing is selected. Show gives FirstShow to the first slot whose card matches this
    /// id, and OnClickChange passes it to AllCardPanel and then clears it.
    /// </summary>
    public SmartInt currentSelectedCardId;
    /// <summary>
    /// Every loaded card in mGroup order. It is only appended to or cleared, never sorted in place,
    /// so each selector change starts from the same set.
    /// </summary>
    List<CardData> mCardDatasCache = new List<CardData>();
    /// <summary>
    /// The filtered and sorted view that Show reads by slot index; it is rebuilt as a new list on
    /// each ShowBySelector.
    /// </summary>
    List<CardData> mCardDatas = new List<CardData>();

    public SelectorDrag sortSelectorDrag;
    public SelectorDrag starSelectorDrag;
    public SelectorDrag typeSelectorDrag;

    /// <summary>
    /// Blocks a second Open until Close runs, so the cache is not loaded twice.
    /// </summary>
    bool isOpen = false;
    /// <summary>
    /// Once true, Show stops resetting and adding to CardGroupWnd.currentCost, so rebuilding the
    /// grid after a filter change does not count the cards' costs again.
    /// </summary>
    public bool firstAddCost = false;

    private SmartInt mSelectorCardSort;
    private SmartInt mSelectorCardType;
    private SmartInt mSelectorStar;

    void Start()
    {
        currentSelectedCardId = -1;
        // Each setter stores its value and rebuilds the grid right away.
        sortSelectorDrag.Bind(SetSelectorCardSort);
        starSelectorDrag.Bind(SetSelectorStar);
        typeSelectorDrag.Bind(SetSelectorCardType);

    }

    public void Close()
    {
        isOpen = false;
        // Clearing the cache here lets the next Open reload it from scratch.
        mCardDatasCache.Clear();
        mCardDatas.Clear();

        // The slots are destroyed only after the closing tween has had time to play.
        StartCoroutine(IClose());
    }

    IEnumerator IClose()
    {
        UIHelper.TweenPlay(this.gameObject, AnimationOrTween.Direction.Forward);
        yield return new WaitForSeconds(0.5f);
        //销毁卡片
        foreach (Transform trans in grid.transform)
        {
            Destroy(trans.gameObject);
        }
    }

    /// <summary>
    /// 打开面板，并请求面板显示信息
    /// </summary>
    public void Open()
    {
        // A repeated Open while the panel is open does nothing.
        if (isOpen)
        {
            return;
        }
        isOpen = true;

        // The loading window stays up until Show hides it at the end of the first build.
        Window<DataLoadingWnd>.instance.Show();
        StartCoroutine(delayOpen());
    }

    IEnumerator delayOpen()
    {
        yield return new WaitForSeconds(0.5f);
        // Starts the recursive load at the first card id.
        LoadCardData(Window<CardGroupWnd>.instance.mGroup, 0);
    }

    public void UpdateCardGroupInfo()
    {
        // cacheText holds the label's format template: slots used against group capacity, then
        // current cost against total cost.
        label_kazu.text = string.Format(label_kazu.cacheText, Window<CardGroupWnd>.instance.mGroup.Count, Window<CardGroupWnd>.instance.mCardGroupData.Count);
        label_zhandouli.text = string.Format(label_zhandouli.cacheText, Window<CardGroupWnd>.instance.currentCost, Window<CardGroupWnd>.instance.mCardGroupData.TotalCost);
        label_chuzhankashu.text = Window<CardGroupWnd>.instance.mGroup.Count.ToString();
        label_cardcount.text = "40";
    }

    public void AddZhandouli()
    {
        // The same cost text as UpdateCardGroupInfo, but the total is wrapped in NGUI colour tags,
        // so it is drawn in red.
        label_zhandouli.text = string.Format(label_zhandouli.cacheText, Window<CardGroupWnd>.instance.currentCost, "[FF0000]" + Window<CardGroupWnd>.instance.mCardGroupData.TotalCost + "[-]");

    }

    /// <summary>
    /// Loads cards one by one by recursion. An id GetNewItem has no data for is skipped.
    /// </summary>
    private void LoadCardData(List<SmartInt> cards, int index)
    {
        // Past the last id, the finished cache is shown with the current selector settings.
        if (index >= cards.Count)
        {
            ShowBySelector();
            return;
        }

        SmartInt cardId = cards[index];
        CardData cardData = CardDataManager.Instance.GetNewItem(cardId);
        if (cardData != null)
        {
            mCardDatasCache.Add(cardData);
        }
        // Recursion depth grows with the number of card ids in the group.
        LoadCardData(cards, ++index);
    }

    private void Show()
    {
        //获取位置
        int index = 0;
        // Makes sure that at most one slot gets FirstShow.
        bool mFirst = false;

        //得到上限值
        int count = (int)Window<CardGroupWnd>.instance.playerCounts[Window<CardGroupWnd>.instance.playerCounts.Count - 1];

        // The slot count comes from the last entry of playerCounts. On the first build only,
        // currentCost is reset and then refilled from the cost of each shown card.
        if (!firstAddCost)
        {
            Window<CardGroupWnd>.instance.currentCost = 0;
        }

        for (int i = 0; i < count; i++)
        {
            CardGroup cardGroup = CardGroup.Create();
            cardGroup.transform.parent = grid.transform;
            cardGroup.transform.name = i.ToString("D4");
            cardGroup.transform.localScale = Vector3.one * .85f;
            cardGroup.transform.localPosition = new Vector3(0, 0, 0);
            // Slots below the group's card count hold cards. Slots past the shown cards are
            // hidden, which happens when filtering leaves fewer cards than the group holds.
            if (Window<CardGroupWnd>.instance.mCardGroupData.Group != null && i < Window<CardGroupWnd>.instance.mCardGroupData.Group.Count)
            {
                if (i < mCardDatas.Count)
                {
                    SmartInt cardId = mCardDatas[i].ID;
                    // A selected id (above zero) wins at its own slot. If the selected id is not
                    // in the list, or is -1, the first slot gets FirstShow instead.
                    if (currentSelectedCardId > 0 && (int)currentSelectedCardId == cardId && mFirst == false)
                    {
                        cardGroup.FirstShow = true;
                        mFirst = true;
                    }
                    else
                    {
                        if (i == 0 && mFirst == false && !mCardDatas.Exists((CardData obj) => { return obj.ID == (int)currentSelectedCardId; }))
                        {
                            cardGroup.FirstShow = true;
                            mFirst = true;
                        }
                    }
                    cardGroup.ShowCard(cardId);
                    if (!firstAddCost)
                        Window<CardGroupWnd>.instance.AddCost(cardGroup.mCardData.Cost);
                }
                else
                {
                    cardGroup.gameObject.SetActive(false);
                }
            }
            else
            {
                // Slots past the group's cards but below mCardGroupData.Count are open and empty;
                // the rest are locked. index ends at the last empty slot and drives the scroll
                // below.
                if (i < Window<CardGroupWnd>.instance.mCardGroupData.Count)
                {
                    // Picks the first playerCounts entry that the 1-based slot number fits under.
                    // With entries 20, 30, 40, slot i=25 (number 26) matches 30 at index 1, so it
                    // passes 2.
                    int findIndex = Window<CardGroupWnd>.instance.playerCounts.FindIndex((SmartInt obj) => { return i + 1 <= obj; });
                    cardGroup.NoneCard(findIndex + 1);
                    index = i;
                }
                else
                {
                    int findIndex = Window<CardGroupWnd>.instance.playerCounts.FindIndex((SmartInt obj) => { return i + 1 <= obj; });
                    cardGroup.LockCard(findIndex + 1);
                }
            }
        }

        // Later rebuilds of the same opening leave currentCost as it is.
        firstAddCost = true;
        Debug.Log("Move index:" + index);
        Window<DataLoadingWnd>.instance.Hide();
        grid.repositionNow = true;

        UIHelper.TweenPlay(this.gameObject, AnimationOrTween.Direction.Reverse);
        // Scrolls the grid's parent horizontally, by an amount derived from index, maxPerLine and
        // cellWidth, so the last empty slot is brought toward view.
        SpringPanel.Begin(grid.transform.parent.gameObject, new Vector3(-index / grid.maxPerLine * grid.cellWidth / 1.5f, grid.transform.parent.localPosition.y, grid.transform.parent.localPosition.z), 10f);
        // Guide steps 4 and 8, both at Guide_Index 1, hand control to the click-tips window.
        if ((int)Singleton<UserInfoManager>.instance.userInfo.Guide == 4 && (int)Singleton<UserInfoManager>.instance.Guide_Index == 1)
        {
            Window<OnlyClickTipsWnd>.instance.IntoGuid();
        }
        else if ((int)Singleton<UserInfoManager>.instance.userInfo.Guide == 8 && (int)Singleton<UserInfoManager>.instance.Guide_Index == 1)
        {
            Window<OnlyClickTipsWnd>.instance.IntoGuid();
        }
        UpdateCardGroupInfo();
    }

    public void SetSelectorCardSort(int sort)
    {
        mSelectorCardSort = sort;
        ShowBySelector();
    }

    public void SetSelectorCardType(int index)
    {
        // Selector positions 1 to 8 map to card types. Any other position is stored as it is, so
        // it can equal SelectorType.All and turn the type filter off.
        if (index == 1)
        {
            mSelectorCardType = (int)CardDataType.Monster;
        }
        else if (index == 2)
        {
            mSelectorCardType = (int)CardDataType.MagicSpell;
        }
        else if (index == 3)
        {
            mSelectorCardType = (int)CardDataType.MagicTrap;
        }
        else if (index == 4)
        {
            mSelectorCardType = (int)CardDataType.CMonsterWater;
        }
        else if (index == 5)
        {
            mSelectorCardType = (int)CardDataType.CMonsterFire;
        }
        else if (index == 6)
        {
            mSelectorCardType = (int)CardDataType.CMonsterWood;
        }
        else if (index == 7)
        {
            mSelectorCardType = (int)CardDataType.CMonsterEarth;
        }
        else if (index == 8)
        {
            mSelectorCardType = (int)CardDataType.CMonsterGold;
        }
        else
        {
            mSelectorCardType = index;
        }

        ShowBySelector();
    }

    public void SetSelectorStar(int star)
    {
        mSelectorStar = star;
        ShowBySelector();
    }

    /// <summary>
    /// 根据selector中的属性显示卡片
    /// </summary>
    private void ShowBySelector()
    {
        // Every rebuild discards all slots and recreates them in Show.
        foreach (Transform trans in grid.transform)
        {
            Destroy(trans.gameObject);
        }
        //没有种族和星级
        if (mSelectorCardType == (int)SelectorType.All && mSelectorStar == (int)SelectorType.All)
        {
            // A copy, so the Reverse or Sort below cannot reorder the cache.
            mCardDatas = new List<CardData>(mCardDatasCache);
        }
        //没有种族
        else if (mSelectorCardType == (int)SelectorType.All)
        {
            // FindAll returns a new list, so these branches also leave the cache untouched.
            mCardDatas = mCardDatasCache.FindAll((CardData obj) => { return obj.Star == mSelectorStar; });
        }
        //没有星级
        else if (mSelectorStar == (int)SelectorType.All)
        {
            // Monster is the upper bound of the monster kinds, so "Type <= Monster" includes every
            // monster subtype; MagicSpell and MagicTrap take their whole group (12 to 21, 22 to
            // 31), while the monster subtypes need an exact match.
            if (mSelectorCardType == (int)CardDataType.Monster)
            {
                mCardDatas = mCardDatasCache.FindAll((CardData obj) => { return obj.Type <= mSelectorCardType; });
            }
            else if (mSelectorCardType == (int)CardDataType.MagicSpell || mSelectorCardType == (int)CardDataType.MagicTrap)
            {
                mCardDatas = mCardDatasCache.FindAll((CardData obj) => { return obj.Type <= mSelectorCardType && obj.Type > mSelectorCardType - 10; });
            }
            else
            {
                mCardDatas = mCardDatasCache.FindAll((CardData obj) => { return obj.Type == mSelectorCardType; });
            }
        }
        else
        {
            if (mSelectorCardType == (int)CardDataType.Monster)
            {
                mCardDatas = mCardDatasCache.FindAll((CardData obj) => { return obj.Type <= mSelectorCardType && obj.Star == mSelectorStar; });
            }
            else if (mSelectorCardType == (int)CardDataType.MagicSpell || mSelectorCardType == (int)CardDataType.MagicTrap)
            {
                mCardDatas = mCardDatasCache.FindAll((CardData obj) => { return obj.Type <= mSelectorCardType && obj.Type > mSelectorCardType - 10 && obj.Star == mSelectorStar; });
            }
            else
            {
                mCardDatas = mCardDatasCache.FindAll((CardData obj) => { return obj.Type == mSelectorCardType && obj.Star == mSelectorStar; });
            }
        }

        //排序
        switch ((int)mSelectorCardSort)
        {
            case (int)SelectorType.NewOld:
                // The cache is in load order, so reversing gives the newest entries first.
                mCardDatas.Reverse();
                break;
            case (int)SelectorType.ATKHigh:
                // List.Sort is not stable, so cards with equal values can come out in any order.
                mCardDatas.Sort((CardData x, CardData y) =>
                {
                    return y.Atk.CompareTo(x.Atk);
                });
                break;
            case (int)SelectorType.ATKLow:
                mCardDatas.Sort((CardData x, CardData y) =>
                {
                    return x.Atk.CompareTo(y.Atk);
                });
                // After the ascending sort, monsters (Type up to Monster) are moved to the front
                // in their sorted order, and every other card follows.
                List<CardData> mCardHaveAtkDatas = new List<CardData>(mCardDatas.FindAll((CardData obj) =>
                {
                    return obj.Type <= (int)CardDataType.Monster;
                }));
                mCardHaveAtkDatas.AddRange(mCardDatas.FindAll((CardData obj) =>
                {
                    return obj.Type > (int)CardDataType.Monster;
                }));
                mCardDatas = mCardHaveAtkDatas;
                break;
            case (int)SelectorType.CostHigh:
                mCardDatas.Sort((CardData x, CardData y) =>
                {
                    return y.Cost.CompareTo(x.Cost);
                });
                break;
            case (int)SelectorType.CostLow:
                mCardDatas.Sort((CardData x, CardData y) =>
                {
                    return x.Cost.CompareTo(y.Cost);
                });
                break;
            case (int)SelectorType.DEFHigh:
                mCardDatas.Sort((CardData x, CardData y) =>
                {
                    return y.Def.CompareTo(x.Def);
                });
                break;
            case (int)SelectorType.DEFLow:
                mCardDatas.Sort((CardData x, CardData y) =>
                {
                    return x.Def.CompareTo(y.Def);
                });
                // Same ordering as ATKLow: monsters first in ascending defence, then all other
                // cards.
                List<CardData> mCardHaveDefDatas = new List<CardData>(mCardDatas.FindAll((CardData obj) =>
                {
                    return obj.Type <= (int)CardDataType.Monster;
                }));
                mCardHaveDefDatas.AddRange(mCardDatas.FindAll((CardData obj) =>
                {
                    return obj.Type > (int)CardDataType.Monster;
                }));
                mCardDatas = mCardHaveDefDatas;
                break;
            default:
                break;
        }
        Show();
    }

    public void ShowCardInfo(CardData cd)
    {
        label_name.text = cd.Name;
        label_type.text = cd.GetTypeInfo();
        label_useinfo.text = cd.GetEffectInfo();
        label_race.text = cd.GetRaceInfo();
        // Monster types are at or below Monster; types up to MagicSpell count as spells; anything
        // higher is shown as a trap.
        if (cd.Type <= (int)CardDataType.Monster)
        {
            ////怪兽卡
            SetMonsterCardDisplay();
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
            //魔/陷阱卡
        }
        else
        {
            SetMagicTrapCardDisplay();
            cardGrid.transform.localPosition = new Vector3((cd.Star - 1) * -5, 69, 0);
            sprite_kuang.spriteName = "xianjing_kuang";
            //场地/陷阱卡
        }

        // Shows one star child for each star: with Star 3, children 0 to 2 are active and the rest
        // are hidden.
        for (int i = 0; i < cardGrid.childCount; i++)
        {
            if (cd.Star > i)
            {
                cardGrid.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                cardGrid.GetChild(i).gameObject.SetActive(false);
            }
        }

        // label_cost may be left unassigned, so it is filled only when set.
        if (label_cost != null)
        {
            label_cost.text = string.Format(label_cost.cacheText, cd.Cost);
        }
        label_infocost.text = cd.Cost.ToString();
        // Runs last, after sprite_kuang has its frame name for the card's kind.
        cd.Setting(sprite_card, sprite_kuang, sprite_type);
    }

    private void SetMonsterCardDisplay()
    {
        label_atk.gameObject.SetActive(true);
        label_def.gameObject.SetActive(true);
        sprite_type.gameObject.SetActive(true);
        sprite_card.transform.localPosition = new Vector3(1, -15, 1);
    }

    private void SetMagicTrapCardDisplay()
    {
        label_atk.gameObject.SetActive(false);
        label_def.gameObject.SetActive(false);
        sprite_type.gameObject.SetActive(false);
        sprite_card.transform.localPosition = new Vector3(0, -2, 1);
    }

    void OnClickChange()
    {
        // The selected id is handed over before it is reset to -1.
        Window<AllCardPanel>.instance.ChangeID = currentSelectedCardId;
        currentSelectedCardId = -1;
        Window<CardGroupWnd>.instance.ShowAllCardPanel();
    }
}
