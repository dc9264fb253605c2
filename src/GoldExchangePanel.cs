/*
 * Lists the player's cards that are not in the deck, lets them be filtered, sorted and selected,
 * and sells the selection for gold. Open builds the candidate list and loads it into a cache
 * through LoadCardData; ShowBySelector filters and sorts a copy of the cache and hands it to Show,
 * which rebuilds the grid cells. Selection is held in mSelectedCards and its gold sum in
 * shellgold; both are reset each time the grid is rebuilt. OnClickSure sends the selected ids to
 * the server and, on success, drops those cards from the user data and the cache before rebuilding
 * the grid.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class GoldExchangePanel : MonoBehaviour
{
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
    public UIGrid grid;
    public UILabel label_shellgold;
    public UILabel label_selectCount;
    public UILabel label_count;
    public SelectorDrag sortSelectorDrag;
    public SelectorDrag starSelectorDrag;
    public SelectorDrag typeSelectorDrag;
    public GameObject go_Card;

    /// <summary>
    /// Gold total of the current selection; UpdateInfo adds deltas to it and shows it.
    /// </summary>
    SmartInt shellgold = 0;
    RankInfo mRankInfo;
    bool isOpen = false;

    /// <summary>
    /// Sort mode, type filter and star filter read by ShowBySelector; for type and star, 0 means no
    /// filter.
    /// </summary>
    SmartInt mSelectorCardSort;
    SmartInt mSelectorCardType;
    SmartInt mSelectorStar;

    /// <summary>
    /// When true, every cell that Show builds starts selected and is counted.
    /// </summary>
    bool mSelectedAll = false;

    /// <summary>
    /// Every loaded sellable card, in load order; mCardDatas is the filtered and sorted view of it
    /// that the grid shows.
    /// </summary>
    List<CardData> mCardDatasCache = new List<CardData>();
    List<CardData> mCardDatas = new List<CardData>();

    List<CardGroupSelect> mSelectedCards = new List<CardGroupSelect>();

    public void Close()
    {
        isOpen = false;
        mCardDatasCache.Clear();
        mCardDatas.Clear();
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
        // The cells are destroyed half a second later, so they are still there while the closing
        // tween plays.
        foreach (Transform child in grid.transform)
        {
            Destroy(child.gameObject, 0.5f);
        }
    }

    /// <summary>
    /// 显示并加载数据
    /// </summary>
    public void Open()
    {
        // A second Open while already open would load the cards into the cache twice.
        if (isOpen)
        {
            return;
        }

        isOpen = true;
        shellgold = 0;
        mSelectedAll = false;
        mSelectedCards.Clear();

        Window<DataLoadingWnd>.instance.Show();
        
        List<SmartInt> inDeck = new List<SmartInt>(Singleton<UserInfoManager>.instance.cardGroupData.Group);
        List<SmartInt> sellable = new List<SmartInt>(Singleton<UserInfoManager>.instance.cardGroupData.Cards);
        // Removes one copy per deck entry, so duplicates survive: Cards [5,5,7] with Group [5]
        // leaves [5,7].
        for (int i = 0; i < inDeck.Count; i++)
        {
            int index = sellable.FindIndex(obj => obj == inDeck[i]);
            if(index >= 0)
            {
                sellable.RemoveAt(index);
            }
        }

        LoadCardData(sellable, 0);
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }

    void Start()
    {
        sortSelectorDrag.Bind(SetSelectorCardSort);
        starSelectorDrag.Bind(SetSelectorStar);
        typeSelectorDrag.Bind(SetSelectorCardType);

        if(Singleton<UserInfoManager>.instance.loginData == null)
        {
            return;
        }
        // A sort of -1 falls to the default case in ShowBySelector, so the list keeps cache order.
        mSelectorCardSort = -1;
        mSelectorCardType = 0;
        mSelectorStar = 0;

        // The rank info is requested only while none is held; an error response opens a message
        // window and leaves it null.
        if(mRankInfo == null)
        {
            Client.ExecuteEx(new GetUserRankInfoRequest(), (err, response) =>
            {
                if (!string.IsNullOrEmpty(response.error))
                {
                    Window<SystemInfoWnd>.instance.Open(response.error);
                }
                else
                {
                    Debug.Log (response.data);
                    mRankInfo = response.Parse<RankInfo>();
                }
            });
        }
    }


    /// <summary>
    /// 加载卡组卡组中卡牌详细信息
    /// </summary>
    /// <param name="cards">卡组datas</param>
    /// <param name="index">当前index</param>
    void LoadCardData(List<SmartInt> cards, int index)
    {
        // Recursion ends here and builds the grid once; a card id that yields null is skipped.
        if(index >= cards.Count)
        {
            ShowBySelector();
            return;
        }
        SmartInt id = cards[index];
        CardData cardData = CardDataManager.Instance.GetNewItem(id);
        if (cardData != null)
        {
            mCardDatasCache.Add(cardData);
        }
        // One recursion level per card, so a long card list makes a deep call stack.
        LoadCardData(cards, ++index);
    }
    /// <summary>
    /// show the grid
    /// </summary>
    void Show()
    {
        // With nothing to show, the detail card is hidden and the loop below builds no cells.
        if (mCardDatas.Count <= 0)
        {
            go_Card.SetActive(false);
        }
        for (int i = 0; i < mCardDatas.Count; i++)
        {
            CardGroupSelect cgs = CardGroupSelect.Create();
            cgs.transform.parent = grid.transform;
            // Zero-padded names (i = 7 gives "0007") keep alphabetical order equal to list order.
            cgs.transform.name = i.ToString("D4");
            cgs.transform.localScale = Vector3.one;
            cgs.transform.localPosition = new Vector3(0, 0, 0);

            cgs.mCardData = mCardDatas[i];
            cgs.OnSetSelected(mSelectedAll);
            if (mSelectedAll)
            {
                mSelectedCards.Add(cgs);
                shellgold += cgs.mCardData.Gold;
            }
            UIHelper.Register(cgs.gameObject).onSelect = OnClickLook;
            UIHelper.Register(cgs.sprite_selected.gameObject).onClick = OnClickSelect;

            if(i == 0)
            {
                // Making the first cell the UICamera selection lets OnClickLook show its details
                // at once.
                UICamera.selectedObject = cgs.gameObject;
            }
        }
        grid.repositionNow = true;
        // Springs the grid's parent back to x = 0, keeping y and z, so the list starts from its
        // beginning.
        SpringPanel.Begin(grid.transform.parent.gameObject, new Vector3(0, grid.transform.parent.localPosition.y, grid.transform.parent.localPosition.z), 10f);
        UpdateInfo(0);
        Window<DataLoadingWnd>.instance.Hide();
    }

    /// <summary>
    /// 选择器排序方式
    /// </summary>
    public void SetSelectorCardSort(int sort)
    {
        mSelectorCardSort = sort;
        ShowBySelector();
    }
    /// <summary>
    /// set selector card type
    /// </summary>
    public void SetSelectorCardType(int index)
    {
        // Selector indices 1 to 8 map to card types; any other index, including 0 for all types,
        // is stored as it is.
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
    /// <summary>
    /// set selector star
    /// </summary>
    public void SetSelectorStar(int star)
    {
        mSelectorStar = star;
        ShowBySelector();
    }
    private void ShowBySelector()
    {
        foreach (Transform child in grid.transform)
        {
            Destroy(child.gameObject);
        }
        // The destroyed cells leave the selection; Show selects the new ones again under select-all.
        mSelectedCards.Clear();
        shellgold = 0;

        // Each branch rebuilds mCardDatas as a new list, so sorting never reorders the cache.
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
            if (mSelectorCardType == (int)CardDataType.Monster)
            {
                // The Monster filter takes every type at or below Monster, the same rule
                // ShowCardInfo uses to draw a monster.
                mCardDatas = mCardDatasCache.FindAll(obj => obj.Type <= mSelectorCardType);
            }
            else
            {
                mCardDatas = mCardDatasCache.FindAll(obj => obj.Type == mSelectorCardType);
            }
        }
        else
        {
            if (mSelectorCardType == (int)CardDataType.Monster)
            {
                mCardDatas = mCardDatasCache.FindAll(obj => obj.Type <= mSelectorCardType && obj.Star == mSelectorStar);
            }
            else
            {
                mCardDatas = mCardDatasCache.FindAll(obj => obj.Type == mSelectorCardType && obj.Star == mSelectorStar);
            }
        }
        switch (mSelectorCardSort)
        {
            // Mode 0 reverses load order; odd modes 1, 3, 5 sort by attack, cost or defence from
            // high to low, modes 2, 4, 6 from low to high.
            case 0:
                mCardDatas.Reverse();
                break;
            case 1:
                mCardDatas.Sort(
                    delegate(CardData x, CardData y)
                    {
                        return y.Atk.CompareTo(x.Atk);
                    });
                break;
            case 2:
                mCardDatas.Sort(
                    delegate(CardData x, CardData y)
                    {
                        return x.Atk.CompareTo(y.Atk);
                    });
                // After the ascending attack sort, monsters are moved ahead of the rest; FindAll
                // keeps order, so each group stays ascending.
                List<CardData> temps = new List<CardData>(mCardDatas.FindAll(obj => obj.Type <= (int)CardDataType.Monster));
                temps.AddRange(mCardDatas.FindAll(obj => obj.Type > (int)CardDataType.Monster));
                mCardDatas = temps;
                break;
            case 3:
                mCardDatas.Sort(
                    delegate(CardData x, CardData y)
                    {
                        return y.Cost.CompareTo(x.Cost);
                    });
                break;
            case 4:
                mCardDatas.Sort(
                    delegate(CardData x, CardData y)
                    {
                        return x.Cost.CompareTo(y.Cost);
                    });
                break;
            case 5:
                mCardDatas.Sort(
                    delegate(CardData x, CardData y)
                    {
                        return y.Def.CompareTo(x.Def);
                    });
                break;
            case 6:
                mCardDatas.Sort(
                    delegate(CardData x, CardData y)
                    {
                        return x.Def.CompareTo(y.Def);
                    });
                // Same split as mode 2, done after the ascending defence sort.
                List<CardData> temps2 = new List<CardData>(mCardDatas.FindAll(obj => obj.Type <= (int)CardDataType.Monster));
                temps2.AddRange(mCardDatas.FindAll(obj => obj.Type > (int)CardDataType.Monster));
                mCardDatas = temps2;
                break;
            default:
                break;
        }

        Show();
    }
    void OnClickAllSelect()
    {
        mSelectedCards.Clear();
        // The toggle applies only to cells now in the grid; the list and the total are rebuilt, so
        // cards picked one by one are not counted twice.
        mSelectedAll = !mSelectedAll;
        shellgold = 0;
        // UpdateInfo runs once per cell, so the total builds up cell by cell; with select-all off
        // each call adds 0 and only refreshes labels.
        foreach (Transform child in grid.transform)
        {
            CardGroupSelect select = child.GetComponent<CardGroupSelect>();
            select.OnSetSelected(mSelectedAll);
            if (mSelectedAll)
            {
                mSelectedCards.Add(select);
                UpdateInfo(select.mCardData.Gold);
            }
            else
            {
                UpdateInfo(0);
            }
        }
    }
    bool onClickSure = false;

    void OnClickSure()
    {
        // Blocks a second exchange until IRemoveAllSelectedCard, or a failed request, clears the
        // flag.
        if (onClickSure)
        {
            return;
        }
        Window<DataLoadingWnd>.instance.Show();
        onClickSure = true;

        StartCoroutine(IOnClickSure());
    }
    private IEnumerator IOnClickSure()
    {
        // Ids and gold are gathered before the wait and the request, so the server and the local
        // update use the same set.
        SmartInt goldTotal = 0;
        List<SmartInt> ids = new List<SmartInt>();
        foreach (CardGroupSelect selected in mSelectedCards)
        {
            goldTotal += selected.mCardData.Gold;
            ids.Add(selected.mCardData.ID);
        }
        yield return new WaitForSeconds(0.3f);
        Client.ExecuteEx(new ExchangeGoldRequest(ids), (err, response) =>
        {
            if (string.IsNullOrEmpty(response.error))
            {
                UserInfo user = Singleton<UserInfoManager>.instance.userInfo;
                // Only after the server accepts is the gold added and one copy of each sold id
                // removed from the user's card list.
                user.Gold += goldTotal;
                shellgold = 0;
                foreach (SmartInt id in ids)
                {
                    Singleton<UserInfoManager>.instance.cardGroupData.Cards.RemoveAt(Singleton<UserInfoManager>.instance.cardGroupData.Cards.FindIndex(obj => obj == id));
                }

                RemoveAllSelectedCard();
            }
            else
            {
                // On failure the selection and grid are kept, and the loading window is hidden
                // here because no rebuild follows.
                Window<SystemInfoWnd>.instance.Open(response.error);
                onClickSure = false;
                Window<DataLoadingWnd>.instance.Hide();
            }
        });
    }

    private void RemoveAllSelectedCard()
    {
        // Destroy takes effect at the end of the frame; the coroutine waits before rebuilding so
        // the old cells are gone first.
        foreach (Transform child in grid.children)
        {
            Destroy(child.gameObject);
        }

        StartCoroutine(IRemoveAllSelectedCard());
    }

    private IEnumerator IRemoveAllSelectedCard()
    {
        yield return new WaitForSeconds(.1f);
        // This must run before ShowBySelector, which clears mSelectedCards; one cache entry is
        // removed per sold cell.
        foreach (CardGroupSelect cgs in mSelectedCards)
        {
            int index = mCardDatasCache.FindIndex(obj => obj.ID == cgs.mCardData.ID);
            mCardDatasCache.RemoveAt(index);
        }

        // The sold cards are gone, so the rebuilt cells start unselected.
        mSelectedAll = false;
        ShowBySelector();
        mSelectedCards.Clear();
        // Writes the labels again after the rebuild, with shellgold already reset to 0 by
        // ShowBySelector.
        UpdateInfo(0);
        onClickSure = false;
    }

    /// <summary>
    /// Handler for the small selection sprite; the selector component sits on its parent cell.
    /// </summary>
    void OnClickSelect(GameObject go)
    {
        // 得到选择器对象
        CardGroupSelect sel = go.transform.parent.GetComponent<CardGroupSelect>();
        if (!sel.mSelected)
        {
            sel.OnSetSelected(true);
            mSelectedCards.Add(sel);
            UpdateInfo(sel.mCardData.Gold);
        }
        else
        {
            sel.OnSetSelected(false);
            mSelectedCards.Remove(sel);
            // Deselecting subtracts the card's gold, keeping shellgold equal to the sum over
            // mSelectedCards.
            UpdateInfo(-sel.mCardData.Gold);
        }
    }
    /// <summary>
    /// Handler for a cell gaining or losing UI selection; the highlight frame follows it, and
    /// details change only on gain.
    /// </summary>
    void OnClickLook(GameObject go, bool selected)
    {
        CardGroupSelect sel = go.GetComponent<CardGroupSelect>();
        sel.sprite_selectedkuang.enabled = selected;
        if (selected)
        {
            ShowCardInfo(sel.mCardData);
        }
    }
    /// <summary>
    /// Adds a gold delta and refreshes the total, shown count and selected count; callers pass 0 to
    /// refresh only.
    /// </summary>
    void UpdateInfo(SmartInt val)
    {
        shellgold += val;
        label_shellgold.text = shellgold.ToString();
        label_count.text = mCardDatas.Count.ToString();
        label_selectCount.text = mSelectedCards.Count.ToString();
    }
    public void ShowCardInfo(CardData cd)
    {
        go_Card.SetActive(true);
        label_name.text = cd.Name;     
        label_type.text = cd.GetTypeInfo();
        label_useinfo.text = cd.GetEffectInfo();
        label_race.text = cd.GetRaceInfo();
        label_infocost.text = cd.Cost.ToString();


        // Types at or below Monster are drawn as monsters, up to MagicSpell as spells, and the
        // rest as traps.
        if (cd.Type <= (int)CardDataType.Monster)
        {
            SetMonsterCardDisplay();
            // The star row is shifted left 5 units per star past the first: Star 4 gives x = 10 -
            // 15 = -5 for a monster, -15 otherwise.
            cardGrid.transform.localPosition = new Vector3(10 + (cd.Star - 1) * -5, 69, 0);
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

        // Shows the first Star icons and hides the rest: Star 3 shows children 0 to 2.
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
        // Not every layout has a cost label, so it is filled only when assigned.
        if (label_cost != null)
        {
            label_cost.text = string.Format(label_cost.cacheText, cd.Cost);
        }

        // Hands the three sprites to the card data for the final images, after the frame name has
        // been set above.
        cd.Setting(sprite_card, sprite_kuang, sprite_type);
    }

    private void SetMonsterCardDisplay()
    {
        label_atk.gameObject.SetActive(true);
        label_def.gameObject.SetActive(true);
        sprite_type.gameObject.SetActive(true);
        sprite_card.transform.localPosition = new Vector3(1, -15, 1);
    }

    /// <summary>
    /// Spells and traps have no attack, defence or type icon, and their picture sits higher in the
    /// frame.
    /// </summary>
    private void SetMagicTrapCardDisplay()
    {
        label_atk.gameObject.SetActive(false);
        label_def.gameObject.SetActive(false);
        sprite_type.gameObject.SetActive(false);
        sprite_card.transform.localPosition = new Vector3(0, -2, 1);
    }
}
