/*
 * Shows a grid of cards built from a list of card ids, lets the player filter it by type and star
 * and pick a sort order, and reports the chosen card back through callbacks. An Open overload
 * stores the callbacks and starts a coroutine that waits half a second, turns each id into
 * CardData in mCardDatasCache, then calls ShowBySelector. ShowBySelector rebuilds mCardDatas from
 * the cache using the three selector fields and reorders it, and Show makes one CardSelect per
 * entry under the grid. Clicks track at most one selected card; the sure and back handlers fire
 * their callback once, and Close empties both lists and the grid.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Collections;

/// <summary>
/// 选择卡片
/// </summary>
public class CardSelectorWnd : Window<CardSelectorWnd>
{
    public UIGrid grid;
    public UILabel label_cost;
    public UILabel label_sort;
    public UILabel label_star;
    public UILabel label_race;

    public delegate void OnClickSureDelegate(SmartInt id);
    public delegate void OnClickBackDelegate();
    public delegate void OnClickSelectDelegate(CardSelect selectCard, UILabel labelCost);

    /// <summary>
    /// Every CardData loaded for the current opening, in the order of the ids passed to Open;
    /// filters and sorts read from it and never change it.
    /// </summary>
    List<CardData> mCardDatasCache = new List<CardData>();
    /// <summary>
    /// The filtered and sorted view that is on screen; a card's index and
    /// dragPanelEffect2d.currentNum both point into this list.
    /// </summary>
    List<CardData> mCardDatas = new List<CardData>();

    DragPanelEffect2D dragPanelEffect2d;

    OnClickSelectDelegate onClickSelect;
    OnClickSureDelegate onClickSure;
    OnClickBackDelegate onClickBack;

    /// <summary>
    /// Selector state: sort -1 matches no SortType case, so the list keeps its cache order; type 0
    /// and star 0 mean no filter on that field.
    /// </summary>
    SmartInt mSelectorCardSort;
    SmartInt mSelectorCardType;
    SmartInt mSelectorStar;

    /// <summary>
    /// The one card currently selected, or null when none is.
    /// </summary>
    CardSelect selectCard;

    public override void OnAwkae()
    {
        base.OnAwkae();
    }

    void Start()
    {
        mSelectorCardSort = -1;
        mSelectorCardType = 0;
        mSelectorStar = 0;

        // The drag panel reports its selection through the same handler as a direct click on a
        // card.
        dragPanelEffect2d = transform.GetComponentInChildren<DragPanelEffect2D>();
        dragPanelEffect2d.onSelected = OnClickCardSelect;
    }

	/// <summary>
    /// 打开卡片选择界面
    /// </summary>
    /// <param name="ourCards"></param>
    /// <param name="allcards"></param>
    /// <param name="sureCallback"></param>
    /// <param name="backCallback"></param>
    public void Open(List<SmartInt> ourCards, List<SmartInt> allcards, OnClickSureDelegate sureCallback, OnClickBackDelegate backCallback)
    {
        Open(ourCards, allcards, sureCallback, backCallback, null);
    }
    /// <summary>
    /// 打开卡片选择界面
    /// </summary>
    /// <param name="ourCards"></param>
    /// <param name="allcards"></param>
    /// <param name="sureCallback"></param>
    /// <param name="backCallback"></param>
    /// <param name="selectCallback"></param>
    public void Open(List<SmartInt> ourCards, List<SmartInt> allcards, OnClickSureDelegate sureCallback, OnClickBackDelegate backCallback, OnClickSelectDelegate selectCallback)
    {
        Window<DataLoadingWnd>.instance.Show();

        //卡片展示界面的数据
        List<SmartInt> ourcardlists = new List<SmartInt>(ourCards);
        // Both lists are copied, so removing entries here leaves the caller's lists as they were.
        List<SmartInt> allcardlists = new List<SmartInt>(allcards);

        // 可选卡片表中过滤掉自己已有的卡片
        for (int i = 0; i < ourcardlists.Count; ++i)
        {
            // Each owned id removes only one matching entry: if allcards holds id 5 twice and
            // ourCards holds it once, one 5 stays selectable.
            int index = allcardlists.FindIndex(obj => obj == ourcardlists[i]);
			if (index >= 0)
			{
				allcardlists.RemoveAt(index);
			}
        }

        Open(allcardlists, sureCallback, backCallback, selectCallback);
    }
    /// <summary>
    /// 打开卡片选择界面
    /// </summary>
    /// <param name="cards"></param>
    /// <param name="sureCallback"></param>
    /// <param name="backCallback"></param>
    /// <param name="selectCallback"></param>
    public void Open(List<SmartInt> cards, OnClickSureDelegate sureCallback, OnClickBackDelegate backCallback, OnClickSelectDelegate selectCallback)
    {
        Window<DataLoadingWnd>.instance.Show();
        // Reverse plays the window's tween in to open it; Close plays the same tween Forward.
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);

        onClickSelect = selectCallback;
        onClickSure = sureCallback;
        onClickBack = backCallback;

        // Loading always starts at the first id.
        StartCoroutine(ILoadCardData(cards, 0));
    }

    #region 逻辑
    IEnumerator ILoadCardData(List<SmartInt> cards, int index)
    {
        // The half-second wait runs before any card data is fetched.
        yield return new WaitForSeconds(0.5f);
        LoadCardData(cards, index);
    }

    void LoadCardData(List<SmartInt> cards, int index)
    {
        // Once every id has been handled, the loaded cache goes straight through the current
        // filters and sort, then on to Show.
        if(index >= cards.Count)
        {
            ShowBySelector();
            return;
        }
        else
        {
            SmartInt cardid = cards[index];
            CardData data = CardDataManager.Instance.GetNewItem(cardid);
            // An id GetNewItem has no data for is skipped; the later cards still load.
            if(data != null)
            {
                mCardDatasCache.Add(data);
            }
            // One recursive call per id, so a list of 40 ids nests 40 calls before ShowBySelector
            // runs.
            LoadCardData(cards, ++index);
        }
    }
    #endregion

    #region 显示
    void Show()
    {
        if(Window<CardGroupWnd>.instance != null)
        {
            // The cost label shows currentCost over the deck's TotalCost, and changes only while a
            // CardGroupWnd instance exists.
            label_cost.text = Window<CardGroupWnd>.instance.currentCost + "/" + Singleton<UserInfoManager>.instance.cardGroupData.TotalCost;
        }
        for (int i = 0; i < mCardDatas.Count; i++)
        {
            // Cards are only added here; the grid is cleared by DestroyGridChildren, which the
            // selector handlers and Close call.
            CardSelect card = Card.Create<CardSelect>(mCardDatas[i]);
            card.transform.parent = grid.transform;
            card.transform.localScale = Vector3.one;
            card.transform.localPosition = Vector3.zero;
            card.index = i;
            // Names are zero-padded to four digits so they order the same as the index when
            // compared as text: "0007" comes before "0012".
            card.name = i.ToString("D4");
            UIHelper.Register(card.gameObject).onClick = OnClickCardSelect;   //添加卡片点击事件
        }
        dragPanelEffect2d.Reset();
        Window<DataLoadingWnd>.instance.Hide();
    }

    /// <summary>
    /// 根据排序选择器排序
    /// </summary>
    /// <param name="sort"></param>
    public void SetSelectorCardSort(SmartInt sort)
    {
        mSelectorCardSort = sort;
        ShowBySelector();
    }
    /// <summary>
    /// 根据类型选择器排序
    /// </summary>
    /// <param name="cardtype"></param>
    public void SetSelectorCardType(SmartInt cardtype)
    {
        mSelectorCardType = cardtype;
        ShowBySelector();
    }
    /// <summary>
    /// 根据星级选择器排序
    /// </summary>
    /// <param name="star"></param>
    public void SetSelectorStar(SmartInt star)
    {
        mSelectorStar = star;
        ShowBySelector();
    }

    void ShowBySelector()
    {
        // Four cases decide the filter: both selectors at 0 copies the whole cache; otherwise only
        // the fields that are not 0 are tested.
        if (mSelectorCardType == 0 && mSelectorStar == 0)
        {
            mCardDatas = new List<CardData>(mCardDatasCache);
        }
        else if (mSelectorCardType == 0)
        {
            // Star filter only: a card stays when its Star equals the chosen star.
            mCardDatas = mCardDatasCache.FindAll(obj => obj.Star == mSelectorStar);
        }
        else if (mSelectorStar == 0)
        {
            if (mSelectorCardType == (int)CardDataType.Monster)
            {
                // With the Monster filter, every type whose value is at or below Monster is kept, so
                // the Monster filter covers more than one type.
                mCardDatas = mCardDatasCache.FindAll(obj => obj.Type <= mSelectorCardType);
            }
            else if (mSelectorCardType == (int)CardDataType.MagicSpell || mSelectorCardType == (int)CardDataType.MagicTrap)
            {
                // MagicSpell and MagicTrap keep their whole group: 12 to 21 and 22 to 31.
                mCardDatas = mCardDatasCache.FindAll(obj => obj.Type <= mSelectorCardType && obj.Type > mSelectorCardType - 10);
            }
            else
            {
                // Any other type value has to match the card's Type exactly.
                mCardDatas = mCardDatasCache.FindAll(obj => obj.Type == mSelectorCardType);
            }
        }
        else
        {
            if (mSelectorCardType == (int)CardDataType.Monster)
            {
                // The same type ranges as the type-only case, with the star test added.
                mCardDatas = mCardDatasCache.FindAll(obj => obj.Type <= mSelectorCardType && obj.Star == mSelectorStar);
            }
            else if (mSelectorCardType == (int)CardDataType.MagicSpell || mSelectorCardType == (int)CardDataType.MagicTrap)
            {
                mCardDatas = mCardDatasCache.FindAll(obj => obj.Type <= mSelectorCardType && obj.Type > mSelectorCardType - 10 && obj.Star == mSelectorStar);
            }
            else
            {
                mCardDatas = mCardDatasCache.FindAll(obj => obj.Type == mSelectorCardType && obj.Star == mSelectorStar);
            }
        }

        // The sort value is the position picked in the sort selector, matched against SortType; a
        // value matching no case leaves the filtered order unchanged.
        switch (mSelectorCardSort)
        {
            case (int)SortType.NewUserFirst:
                // NewUserFirst only reverses the current order, so the last id loaded is shown
                // first.
                mCardDatas.Reverse();
                break;
            case (int)SortType.AtkDown:
                // The Down cases put the larger value first by swapping the arguments of
                // CompareTo.
                mCardDatas.Sort((x, y) => y.Atk.CompareTo(x.Atk));
                break;
            case (int)SortType.AtkUp:
                mCardDatas.Sort((x, y) => x.Atk.CompareTo(y.Atk));
                // After sorting by attack, types at or below Monster stay first and higher types are
                // moved to the end; FindAll keeps the sorted order inside each group.
                List<CardData> list = new List<CardData>(mCardDatas.FindAll(obj => obj.Type <= (int)CardDataType.Monster));
                list.AddRange(mCardDatas.FindAll(obj => obj.Type > (int)CardDataType.Monster));  //放法在最后
                mCardDatas = list;
                break;
            case (int)SortType.CostDown:
                mCardDatas.Sort((x, y) => y.Cost.CompareTo(x.Cost));
                break;
            case (int)SortType.CostUp:
                mCardDatas.Sort((x, y) => x.Cost.CompareTo(y.Cost));
                break;
            case (int)SortType.DefDown:
                mCardDatas.Sort((x, y) => y.Def.CompareTo(x.Def));
                break;
            case (int)SortType.DefUp:
                mCardDatas.Sort((x, y) => x.Def.CompareTo(y.Def));
                // DefUp regroups the list the same way as AtkUp: types at or below Monster first,
                // higher types after, each in defence order.
                List<CardData> list2 = new List<CardData>(mCardDatas.FindAll(obj => obj.Type <= (int)CardDataType.Monster));
                list2.AddRange(mCardDatas.FindAll(obj => obj.Type > (int)CardDataType.Monster));  //放法在最后
                mCardDatas = list2;
                break;
            default:
                break;
        }
        Show();
    }

    #endregion

    #region 关闭
    void Close()
    {
        // Clearing the cache means the next Open loads its cards from nothing.
        mCardDatasCache.Clear();
        mCardDatas.Clear();
        DestroyGridChildren();
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }
    void DestroyGridChildren()
    {
        foreach (Transform child in grid.children)
        {
            // Each card object is destroyed half a second later, not at once.
            Destroy(child.gameObject, 0.5f);
        }
    }
    #endregion

    #region 用户交互
    void OnClickSure()
    {
        if(onClickSure != null)
        {
            // With a sure callback set and nothing selected, the click does nothing and the window
            // stays open.
            if(selectCard == null)
            {
                return;
            }

            onClickSure(selectCard.cardData.ID);
            // The callback is cleared after one use, so it cannot fire again until Open sets it
            // once more.
            onClickSure = null;
        }

        Close();
    }
    void OnClickBack()
    {
        if (onClickBack != null)
        {
            onClickBack();
            onClickBack = null;
        }

        Close();
    }
    void OnClickLook()
    {
        //打开卡片信息界面
        if (dragPanelEffect2d.currentNum < mCardDatas.Count)
        {
            // currentNum is read as an index into mCardDatas, the list on screen, not the cache.
            Window<CardGroupInfoWnd>.instance.Open(mCardDatas[dragPanelEffect2d.currentNum]);
        }
        else
        {
            // An index past the end of the list is only logged, and no info window opens.
            Debug.LogError("mCardDatas.Count < dragPanelEffect2d.currentNum");
        }
    }

    void OnClickCardSelect(GameObject go)
    {
        CardSelect clicked = go.GetComponent<CardSelect>();
        // Clicking an unselected card moves the selection to it; clicking the selected card clears
        // the selection.
        if (!clicked.IsSelected())
        {
            if (selectCard != null)
            {
                // OnSelected is called on the previous card first, before selectCard is replaced.
                selectCard.OnSelected();
            }
            selectCard = clicked;
            clicked.OnSelected();
        }
        else
        {
            clicked.OnSelected();
            selectCard = null;
        }

        //选中不选中
        if (onClickSelect != null)
        {
            // The select callback gets the clicked card and the cost label whether the click
            // selected or cleared it.
            onClickSelect(clicked, label_cost);
        }
    }
    #endregion

    #region 选择器点击
    //类型
    void OnClickSelectCardType()
    {
        // The current grid is cleared before the selector opens; ShowBySelector rebuilds it after
        // a choice.
        DestroyGridChildren();
        Window<SelectorWnd>.instance.Open(Window<MainMonoBehavior>.instance.cardTypes, delegate(SmartInt index)
        {
            // Position 0 clears the type filter; positions 1 to 3 map to Monster, MagicSpell and
            // MagicTrap, and any other position leaves the type as it was.
            if (index == 0)
            {
                mSelectorCardType = 0;
            }
            else if (index == 1)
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
            ShowBySelector();
        });
    }

    //排序方式
    void OnClickSelectCardSort()
    {
        DestroyGridChildren();
        Window<SelectorWnd>.instance.Open(Window<MainMonoBehavior>.instance.sortTypes, delegate(SmartInt index)
        {
            // The position picked in sortTypes is used both for the label text and as the sort
            // value, so the list's order has to follow SortType.
            label_sort.text = Window<MainMonoBehavior>.instance.sortTypes[index];
            SetSelectorCardSort(index);
        });
    }

    //星级
    void OnClickSelectCardStar()
    {
        DestroyGridChildren();
        Window<SelectorWnd>.instance.Open(Window<MainMonoBehavior>.instance.cardStars, delegate(SmartInt index)
        {
            label_star.text = Window<MainMonoBehavior>.instance.cardStars[index];
            if (index != 0)
            {
                // Positions count down from ten stars: position 1 gives star 10, position 3 gives
                // star 8.
                mSelectorStar = 11 - index;  //星级
            }
            else
            {
                mSelectorStar = index;  //0代表全部
            }
            ShowBySelector();
        });
    }

    //种族
    void OnClickSelectCardRace()
    {
        DestroyGridChildren();
        Window<SelectorWnd>.instance.Open(Window<MainMonoBehavior>.instance.cardRaces, delegate(SmartInt index)
        {
            label_race.text = Window<MainMonoBehavior>.instance.cardRaces[index];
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
                // Position 0 lands here and sets type 0, which removes the type filter; positions
                // past 8 are used directly as the type value.
                mSelectorCardType = index;
            }
            ShowBySelector();
        });
    }
    #endregion
}
