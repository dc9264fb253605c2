/*
 * Runs a window where the player trades owned cards that are not in a deck for gold or for rank
 * score. Open copies the owned card ids minus the deck ids, and LoadCardData turns them into
 * CardData in mCardDatasCache, sorted by ID. ShowBySelector filters and sorts that cache into
 * mCardDatas by the current race, star and sort choices, then Show builds one CardSelect tile per
 * entry. Clicks build mSelectedCards and running totals in shellgold or shellscore. OnClickSure
 * sends the selected ids to the server and, on success, credits the player, drops those cards from
 * the cache and rebuilds the view. Update polls the player's gold and score each frame so the
 * labels follow any change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardExchangeWnd : Window<CardExchangeWnd>
{
    public UIGrid grid;
    public UILabel label_sort;
    public UILabel label_star;
    public UILabel label_race;
    public UILabel label_shellgold;
    public UILabel label_curgold;
    public UILabel label_shellscore;
    public UILabel label_curscore;
    public UILabel label_count;

    /// <summary>
    /// Found in Start; its onSelected also routes to OnClickCardSelect, and its currentNum indexes
    /// mCardDatas in OnClickLook.
    /// </summary>
    DragPanelEffect2D dragPanelEffect2d;
    /// <summary>
    /// Running total for the current selection in gold mode; shellscore plays the same role in
    /// score mode.
    /// </summary>
    SmartInt shellgold;
    SmartInt shellscore;
    /// <summary>
    /// Last values written to the balance labels; Update compares against them so a label is
    /// reformatted only when the value changes.
    /// </summary>
    SmartInt curGold;
    SmartInt curScore;
    /// <summary>
    /// Every tradable card loaded by Open, kept in ascending ID order; mCardDatas is the filtered,
    /// sorted view built from it.
    /// </summary>
    List<CardData> mCardDatasCache = new List<CardData>();
    List<CardData> mCardDatas = new List<CardData>();
    List<CardSelect> mSelectedCards = new List<CardSelect>();
    RankInfo mRankInfo;
    /// <summary>
    /// Sort choice: -1 keeps ID order, 0 to 6 pick the cases in ShowBySelector. Type and star use 0
    /// as "no filter".
    /// </summary>
    SmartInt mSelectorCardSort;
    SmartInt mSelectorCardType;
    SmartInt mSelectorStar;
    bool mIsGold = true;
    bool mSelectedAll = false;
    /// <summary>
    /// Set while an exchange request is in flight so repeated presses send nothing. Cleared on
    /// error or in RemoveAllSelectedCard.
    /// </summary>
    bool onClickSure = false;

    public CardExchangeWnd()
    {

    }
    public override void OnAwkae()
    {
        base.OnAwkae();
        // -1 differs from any balance read later, so the first Update after the data exists always
        // writes both labels.
        curScore = -1;
        curGold = -1;
    }

    void Update()
    {
        if (Singleton<UserInfoManager>.instance.userInfo == null)
        {
            return;
        }
        if (curGold != Singleton<UserInfoManager>.instance.userInfo.Gold)
        {
            curGold = Singleton<UserInfoManager>.instance.userInfo.Gold;
            label_curgold.text = string.Format(label_curgold.cacheText, curGold.ToString());
        }

        if (mRankInfo != null && curScore != mRankInfo.Score)
        {
            curScore = mRankInfo.Score;
            label_curscore.text = string.Format(label_curscore.cacheText, curScore.ToString());
        }
    }

    void Start()
    {
        if (Singleton<UserInfoManager>.instance.loginData == null)
        {
            return;
        }

        // -1 falls to the default case in ShowBySelector, leaving the ascending ID order from
        // LoadCardData.
        mSelectorCardSort = -1;
        mSelectorCardType = 0;
        mSelectorStar = 0;

        dragPanelEffect2d = transform.GetComponentInChildren<DragPanelEffect2D>();
        dragPanelEffect2d.onSelected = OnClickCardSelect;
        if (null == mRankInfo)
        {
            // Requested only once per window instance; a failed request leaves mRankInfo null, and
            // a score trade then adds its score to nothing.
            Client.ExecuteEx(new GetUserRankInfoRequest(), delegate(string err, Response response)
            {
                if (!string.IsNullOrEmpty(response.error))
                {
                    Window<SystemInfoWnd>.instance.Open(response.error);    
                }
                else
                {
                    Debug.Log(response.data);
                    mRankInfo = response.Parse<RankInfo>();    
                }        
            });
        }
        // Starts the total and count labels at zero before anything is selected.
        label_shellgold.text = string.Format(label_shellgold.cacheText, 0);
        label_shellscore.text = string.Format(label_shellscore.cacheText, 0);
        label_count.text = string.Format(label_count.cacheText, 0);
    }

    public void Open(bool isGold)
    {
        // Resets the totals and selection for the new mode. The loading indicator shown here is
        // hidden at the end of Show.
        shellgold = 0;
        shellscore = 0;
        mSelectedCards.Clear();
        Window<DataLoadingWnd>.instance.Show();
        this.mIsGold = isGold;
        if (mIsGold)
        {
            label_shellgold.gameObject.SetActive(true);
            label_curgold.gameObject.SetActive(true);
            label_shellscore.gameObject.SetActive(false);
            label_curscore.gameObject.SetActive(false);
        }
        else
        {
            label_shellgold.gameObject.SetActive(false);
            label_curgold.gameObject.SetActive(false);
            label_shellscore.gameObject.SetActive(true);
            label_curscore.gameObject.SetActive(true);
        }

        // Each deck id removes only one matching entry, so duplicates survive: owning id 5 three
        // times with one copy in a deck leaves two tradable copies.
        List<SmartInt> deckIds = new List<SmartInt>(Singleton<UserInfoManager>.instance.cardGroupData.Group);
        List<SmartInt> cards = new List<SmartInt>(Singleton<UserInfoManager>.instance.cardGroupData.Cards);
        for(int i =0; i < deckIds.Count; i++)
        {
            int index = cards.FindIndex(obj => obj == deckIds[i]);
            if(index != -1)
                cards.RemoveAt(index);
        }
        // LoadCardData appends to mCardDatasCache without clearing it; Close is where the cache is
        // emptied.
        LoadCardData(cards,0);

        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }

    /// <summary>
    /// Walks the list recursively, one frame of stack per card, and skips an id with no card data.
    /// </summary>
    void LoadCardData(List<SmartInt> cards,int index)
    {
        if (index >= cards.Count)
        {
            // Ascending ID order is the base that sort case 0 reverses and the default case keeps.
            mCardDatasCache.Sort((x, y) => x.ID.CompareTo(y.ID));
            ShowBySelector();
            return;
        }
        var id  = cards[index];
        var card = CardDataManager.Instance.GetNewItem(id);
        if (card != null)
        {
            mCardDatasCache.Add(card);
        }
        LoadCardData(cards, ++index);
    }

    void Show()
    {
        for (int i = 0; i < mCardDatas.Count; i++)
        {
            // Each tile stores its position in mCardDatas, so tile order and list order stay
            // aligned for OnClickLook.
            var card = Card.Create<CardSelect>(mCardDatas[i]);
            card.transform.parent = grid.transform;
            card.transform.localScale = Vector3.one;
            card.transform.localPosition = Vector3.zero;
            card.index = i;
            // Zero-padded names keep string order equal to index order: tile 7 is "0007" and sorts
            // before "0012".
            card.name = i.ToString("D4");
            UIHelper.Register(card.gameObject).onClick = OnClickCardSelect;
        }
        // Also hides the loading indicator, which ends the wait begun in Open or OnClickSure.
        dragPanelEffect2d.Reset();
        Window<DataLoadingWnd>.instance.Hide();
    }

    public void SetSelectorCardSort(SmartInt sort)
    {
        mSelectorCardSort = sort;
        ShowBySelector();
    }

    public void SetSelectorCardType(SmartInt cardtype)
    {
        mSelectorCardType = cardtype;
        ShowBySelector();
    }

    public void SetSelectorStar(SmartInt star)
    {
        mSelectorStar = star;
        ShowBySelector();
    }

    void ShowBySelector()
    {
        // The tiles are rebuilt unselected, so the selection and its totals start again.
        mSelectedCards.Clear();
        shellgold = 0;
        shellscore = 0;
        UpdateInfo(0);
        // Four filter cases come from which of type and star is 0. Each result is a new list, so
        // sorting mCardDatas never reorders the cache.
        if (mSelectorCardType == 0 && mSelectorStar == 0)
        {
            mCardDatas = new List<CardData>(mCardDatasCache);
        }
        else if (mSelectorCardType == 0)
        {
            mCardDatas = mCardDatasCache.FindAll(obj => obj.Star == mSelectorStar);
        }
        else if (mSelectorStar == 0)
        {
            if(mSelectorCardType == (int)CardDataType.Monster)
            {
                // Choosing Monster matches every type whose value is at or below Monster, not one
                // exact value.
                mCardDatas = mCardDatasCache.FindAll(obj => obj.Type <= mSelectorCardType);
            }
            else
            {
                mCardDatas = mCardDatasCache.FindAll(obj => obj.Type == mSelectorCardType);
            }
        }
        else
        {
            if(mSelectorCardType == (int)CardDataType.Monster)
            {
                mCardDatas = mCardDatasCache.FindAll(obj => obj.Type <= mSelectorCardType && obj.Star == mSelectorStar);
            }
            else 
            {
                mCardDatas = mCardDatasCache.FindAll(obj => obj.Type == mSelectorCardType && obj.Star == mSelectorStar);    
            }
        }

        // Odd cases sort descending and even cases ascending, except case 0, which only reverses
        // ID order.
        switch (mSelectorCardSort)
        {
            case 0:
                {
                    mCardDatas.Reverse();
                    break;
                }
            case 1:
                {
                    mCardDatas.Sort((x, y) => y.Atk.CompareTo(x.Atk));
                    break;
                }
            case 2:
                {
                    mCardDatas.Sort((x, y) => x.Atk.CompareTo(y.Atk));
                    // After the ascending Atk sort, monster-range cards are moved ahead of the
                    // rest, and each group keeps its sorted order.
                    var tempList = new List<CardData>(mCardDatas.FindAll(obj => obj.Type <= (int)CardDataType.Monster));
                    tempList.AddRange(mCardDatas.FindAll(obj => obj.Type > (int)CardDataType.Monster));
                    mCardDatas = tempList;
                    break;
                }
            case 3:
                {
                    mCardDatas.Sort((x, y) => y.Cost.CompareTo(x.Cost));
                    break;
                }
            case 4:
                {
                    mCardDatas.Sort((x, y) => x.Cost.CompareTo(y.Cost));
                    break;
                }
            case 5:
                {
                    mCardDatas.Sort((x, y) => y.Def.CompareTo(x.Def));
                    break;
                }
            case 6:
                {
                    mCardDatas.Sort((x, y) => x.Def.CompareTo(y.Def));
                    // Same split as case 2, applied after the ascending Def sort.
                    var tempList = new List<CardData>(mCardDatas.FindAll(obj => obj.Type <= (int)CardDataType.Monster));
                    tempList.AddRange(mCardDatas.FindAll(obj => obj.Type > (int)CardDataType.Monster));
                    mCardDatas = tempList;
                    break;
                }
            default:
                break;
        }

        // Show only adds tiles. Old tiles are removed beforehand by DestroyGridChildren or
        // RemoveAllSelectedCard.
        Show();
    }

    void Close()
    {
        // Emptying the cache here is what keeps the next Open from stacking cards onto the old
        // list.
        mCardDatasCache.Clear();
        mCardDatas.Clear();
        DestroyGridChildren();
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }

    void DestroyGridChildren()
    {
        foreach (Transform t in grid.children)
        {
            // Each tile stays in the scene for half a second after this call.
            Destroy(t.gameObject, 0.5f);
        }
    }
    /// <summary>
    /// Clears the selection first, so toggling on never adds duplicates, and recomputes the gold
    /// and score totals and the count labels.
    /// </summary>
    void OnClickAllSelect()
    {
        mSelectedCards.Clear();
        mSelectedAll = !mSelectedAll;
        shellgold = 0;
        shellscore = 0;
        // Totals for gold and score are both summed here whatever the mode. UpdateInfo(0) then
        // shows the one that matches the mode.
        foreach (Transform t in grid.transform)
        {
            var cs = t.GetComponent<CardSelect>();
            cs.OnSetSelected(mSelectedAll);
            if (mSelectedAll)
            {
                mSelectedCards.Add(cs);
                shellgold = shellgold + cs.cardData.Gold;
                shellscore = shellscore + cs.cardData.Score;
            }            
        }            
        UpdateInfo(0);
    }

    void OnClickSure()
    {
        // Drops presses while a request is pending; the flag is cleared on error or in
        // RemoveAllSelectedCard.
        if (onClickSure)
        {
            return;
        }

        Window<DataLoadingWnd>.instance.Show();
        onClickSure = true;
        StartCoroutine(IOnClickSure());
    }
    IEnumerator IOnClickSure()
    {
        // The totals and id list are taken before the wait, so they reflect the selection at the
        // moment Sure was pressed.
        SmartInt goldTotal = 0;
        SmartInt scoreTotal = 0;
        List<SmartInt> ids = new List<SmartInt>();
        foreach (var item in mSelectedCards)
        {
            if (mIsGold)
            {
                goldTotal = goldTotal + item.cardData.Gold;
            }
            else
            {
                scoreTotal = scoreTotal + item.cardData.Score;
            }
            ids.Add(item.cardData.ID);
        }

        yield return new WaitForSeconds(0.3f);
        if (mIsGold)
        {
            Client.ExecuteEx(new ExchangeGoldRequest(ids), delegate(string err, Response response)
            {
                // On success the local state is updated to match the server: the balance is
                // credited and each traded id is removed once from the owned cards.
                if (string.IsNullOrEmpty(response.error))
                {
                    shellgold = 0;
                    var ui = Singleton<UserInfoManager>.instance.userInfo;
                    ui.Gold = ui.Gold + goldTotal;
                    foreach (var item in ids)
                    {
                        Singleton<UserInfoManager>.instance.cardGroupData.Cards.Remove(item);
                    }
                    RemoveAllSelectedCard();
                }
                else
                {
                    Window<SystemInfoWnd>.instance.Open(response.error);
                    onClickSure = false;
                    Window<DataLoadingWnd>.instance.Hide();
                }
            });
        }
        else
        {
            Client.ExecuteEx(new ExchangeScoreRequest(ids), delegate(string err, Response response)
            {
                if (string.IsNullOrEmpty(response.error))
                {
                    // If the rank request in Start failed, mRankInfo is null, and the earned score
                    // reaches neither the local record nor the score label.
                    if (mRankInfo != null)
                    {
                        mRankInfo.Score = mRankInfo.Score + scoreTotal;
                    }
                    shellscore = 0;
                    foreach (var item in ids)
                    {
                        Singleton<UserInfoManager>.instance.cardGroupData.Cards.Remove(item);
                    }
                    RemoveAllSelectedCard();
                }
                else
                {
                    Window<SystemInfoWnd>.instance.Open(response.error);
                    onClickSure = false;
                    Window<DataLoadingWnd>.instance.Hide();
                }        
            });
        }               
    }

    /// <summary>
    /// Each selected card is still in mCardDatasCache, since a rebuild of the tiles clears the
    /// selection.
    /// </summary>
    void RemoveAllSelectedCard()
    {
        // Clears the old tiles at once, before ShowBySelector builds the new set.
        foreach (var item in grid.children)
        {
            Destroy(item.gameObject);
        }
        foreach (var item in mSelectedCards)
        {
            // Matching is by ID. Since each tile came from a distinct cache entry, removing the
            // first entry with that ID drops one copy per selected tile.
            int index = mCardDatasCache.FindIndex(obj => obj.ID == item.cardData.ID);
            mCardDatasCache.RemoveAt(index);
        }
        // Rebuilding here also hides the loading indicator through Show, which ends the success
        // path of OnClickSure.
        ShowBySelector();

        mSelectedCards.Clear();
        UpdateInfo(0);
        onClickSure = false;
    }

    void OnClickBack()
    {
        Close();
    }

    void OnClickLook()
    {
        // currentNum comes from the drag panel and can outrun mCardDatas after a rebuild, so the
        // index is checked first.
        if (dragPanelEffect2d.currentNum < mCardDatas.Count)
        {
            Window<CardsInfoWnd>.instance.Open(mCardDatas[dragPanelEffect2d.currentNum].ID);
        }
        else
        {
            Debug.LogError("mCardDatas.Count < dragPanelEffect2d.currentNum");
        }
    }

    /// <summary>
    /// Called both by a tile click and by the drag panel's onSelected. The tile's current state
    /// decides whether its value is added or subtracted.
    /// </summary>
    void OnClickCardSelect(GameObject go)
    {
        var cs = go.GetComponent<CardSelect>();
        if (!cs.IsSelected())
        {
            cs.OnSelected();
            mSelectedCards.Add(cs);

            if (mIsGold)
            {
                // Only the value for the active mode changes the total. For example, a card worth
                // 30 gold adds 30 on select and subtracts 30 on deselect.
                UpdateInfo(cs.cardData.Gold);
            }
            else
            {
                UpdateInfo(cs.cardData.Score);
            }
        }
        else
        {
            cs.OnSelected();
            mSelectedCards.Remove(cs);

            if (mIsGold)
            {
                UpdateInfo(-cs.cardData.Gold);
            }
            else
            {
                UpdateInfo(-cs.cardData.Score);
            }
        }
    }

    /// <summary>
    /// Adds val to the active mode's total, then refreshes the count from mSelectedCards, so
    /// callers must change the list before calling.
    /// </summary>
    void UpdateInfo(SmartInt val)
    {
        if (mIsGold)
        {
            shellgold = shellgold + val;
            label_shellgold.text = string.Format(label_shellgold.cacheText, shellgold.ToString());
        }
        else
        {
            shellscore = shellscore + val;
            label_shellscore.text = string.Format(label_shellscore.cacheText, shellscore.ToString());
        }
        label_count.text = string.Format(label_count.cacheText, mSelectedCards.Count.ToString());
    }

    void OnClickSelectCardSort()
    {
        // The old tiles are destroyed before the selector opens, because ShowBySelector only adds
        // new ones.
        DestroyGridChildren();
        Window<SelectorWnd>.instance.Open(Window<MainMonoBehavior>.instance.sortTypes, (SmartInt index) =>
        {
            label_sort.text = Window<MainMonoBehavior>.instance.sortTypes[index];
            SetSelectorCardSort(index);
        });
    }

    void OnClickSelectCardStar()
    {
        DestroyGridChildren();
        Window<SelectorWnd>.instance.Open(Window<MainMonoBehavior>.instance.cardStars, (SmartInt index) =>
        {
            label_star.text = Window<MainMonoBehavior>.instance.cardStars[index];
            if (index != 0)
            {
                // Selector rows list stars from high to low: index 1 maps to star 10 and index 10
                // maps to star 1. Index 0 stays 0, meaning no star filter.
                mSelectorStar = 11 - index;
            }
            else
            {
                mSelectorStar = index;
            }
            ShowBySelector();
        });
    }

    void OnClickSelectCardRace()
    {
        DestroyGridChildren();
        Window<SelectorWnd>.instance.Open(Window<MainMonoBehavior>.instance.cardRaces, (SmartInt index) =>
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
            else if(index == 5)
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
                // Indexes outside 1 to 8 pass through unchanged; index 0 is the "no type filter"
                // value.
                mSelectorCardType = index;
            }
            ShowBySelector();
        });
    }
}
