/*
 * Shows the player's cards in a grid that can be filtered and sorted, and lets the player add
 * cards to or remove them from the deck that CardGroupWnd holds. Open shows a loading window and,
 * after half a second, turns each id in mCardGroupData.Cards into a cached CardData.
 * ShowBySelector narrows and orders that cache into mCardDatas by the three selector values, and
 * then schedules Show to build one tile per entry. Selecting a tile shows its details, clicking
 * its selection sprite edits mGroup and the cost, and touching a new card asks the server to clear
 * its new mark.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AllCardPanel : Window<AllCardPanel>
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
    bool isOpen = false;
    public UIGrid grid;
    public SelectorDrag sortSelectorDrag;
    public SelectorDrag starSelectorDrag;
    public SelectorDrag typeSelectorDrag;
    public UILabel label_kazu;
    public UILabel label_zhandouli;
    public UILabel label_chuzhankashu;
    public UILabel label_cardcount;
    /// <summary>
    /// Every CardData loaded by Open, unfiltered; ShowBySelector rebuilds mCardDatas from it, and
    /// Close clears it.
    /// </summary>
    List<CardData> mCardDatasCache = new List<CardData>();
    /// <summary>
    /// The filtered, ordered list that Show turns into tiles; tile i shows entry i.
    /// </summary>
    List<CardData> mCardDatas = new List<CardData>();
    List<CardGroupSelect> mCardgroupSelects = new List<CardGroupSelect>();
    /// <summary>
    /// A card id; if it is above zero when Show builds that card's tile while the card is in the
    /// deck, Show runs OnClickSelect on the tile once and resets it to -1.
    /// </summary>
    public SmartInt ChangeID;
    /// <summary>
    /// When true, ShowBySelector puts deck cards ahead of the rest; when false, Show scrolls toward
    /// the last new card instead.
    /// </summary>
    bool isFornt = true;
    /// <summary>
    /// -1 matches no sort case, so the filtered order is kept.
    /// </summary>
    SmartInt mSelectorCardSort;
    /// <summary>
    /// Zero means no type filter; otherwise a CardDataType value set by SetSelectorCardType.
    /// </summary>
    SmartInt mSelectorCardType;
    /// <summary>
    /// Zero means no star filter.
    /// </summary>
    SmartInt mSelectorStar;
    void Start()
    {
        ChangeID = -1;
        mSelectorCardSort = -1;
        mSelectorCardType = 0;
        mSelectorStar = 0;
        // Each selector calls its setter, and every setter re-runs ShowBySelector.
        sortSelectorDrag.Bind(SetSelectorCardSort);
        starSelectorDrag.Bind(SetSelectorStar);
        typeSelectorDrag.Bind(SetSelectorCardType);
    }

    public void Close()
    {
        isOpen = false;
        mCardDatasCache.Clear();
        mCardDatas.Clear();
        // Plays the tween Forward, the opposite of the Reverse that Show plays once the grid is
        // filled.
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
        foreach (Transform child in grid.transform)
        {
            // Tiles are removed half a second later, not at once.
            Destroy(child.gameObject, 0.5f);
        }
    }

    public void Open()
    {
        // Without this guard, a second Open would load the deck into mCardDatasCache again and
        // duplicate every card.
        if (isOpen) return;
        isOpen = true;
        // The loading window stays up until Show hides it after the grid is built.
        Window<DataLoadingWnd>.instance.Show();
        StartCoroutine(IOpen());
    }

    public void UpdateCardGroupInfo()
    {
        // Each label's cacheText is used as a format template, filled here with the deck size and
        // mCardGroupData.Count.
        label_kazu.text = string.Format(label_kazu.cacheText, Window<CardGroupWnd>.instance.mGroup.Count, Window<CardGroupWnd>.instance.mCardGroupData.Count);
        label_zhandouli.text = string.Format(label_zhandouli.cacheText, Window<CardGroupWnd>.instance.currentCost, Window<CardGroupWnd>.instance.mCardGroupData.TotalCost);
        label_chuzhankashu.text = Window<CardGroupWnd>.instance.mGroup.Count.ToString();
        label_cardcount.text = Window<CardGroupWnd>.instance.mCardGroupData.Cards.Count.ToString();
    }

    public void AddZhandouli()
    {
        // Same as the cost line above, but the total is wrapped in NGUI's [FF0000]...[-] colour
        // tags so it shows in red.
        label_zhandouli.text = string.Format(label_zhandouli.cacheText, Window<CardGroupWnd>.instance.currentCost,
            string.Format("[FF0000]{0}[-]", Window<CardGroupWnd>.instance.mCardGroupData.TotalCost));
    }

    IEnumerator IOpen()
    {
        yield return new WaitForSeconds(0.5f);
        // Loading starts at index 0 and ends in ShowBySelector.
        LoadCardData(Window<CardGroupWnd>.instance.mCardGroupData.Cards, 0);
    }

    public void ShowCardInfo(CardData cd)
    {
        label_name.text = cd.Name;
        label_type.text = cd.GetTypeInfo();
        label_useinfo.text = cd.GetEffectInfo();
        label_race.text = cd.GetRaceInfo();
        // Types at or below Monster are monsters, those up to MagicSpell are magic, and everything
        // above is shown as a trap.
        if (cd.Type <= (int)CardDataType.Monster)
        {
            SetMonsterCardDisplay();
            // Each star past the first moves the star row 5 left; a 3-star monster gives x = 10 +
            // 2 * -5 = 0.
            cardGrid.transform.localPosition = new Vector3(10 + (cd.Star - 1) * -5, 70, 0);
            label_atk.text = string.Format(label_atk.cacheText, cd.Atk);
            label_def.text = string.Format(label_def.cacheText, cd.Def);
            sprite_kuang.spriteName = "Monster_kuang";
        }
        else if (cd.Type <= (int)CardDataType.MagicSpell)
        {
            SetMagicTrapCardDisplay();
            cardGrid.transform.localPosition = new Vector3(0 + (cd.Star - 1) * -5, 70, 0);
            sprite_kuang.spriteName = "magic_kuang";
        }
        else
        {
            SetMagicTrapCardDisplay();
            cardGrid.transform.localPosition = new Vector3(0 + (cd.Star - 1) * -5, 70, 0);
            sprite_kuang.spriteName = "xianjing_kuang";
        }

        // Shows the first Star children and hides the rest; a star count above childCount just
        // shows them all.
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
        // label_cost is optional, but label_infocost is always written.
        if (label_cost != null)
        {
            label_cost.text = string.Format(label_cost.cacheText, cd.Cost);
        }
        label_infocost.text = cd.Cost.ToString();
        // Runs last, after the frame sprite name has been chosen above.
        cd.Setting(sprite_card, sprite_kuang, sprite_type);
    }

    void SetMonsterCardDisplay()
    {
        label_atk.gameObject.SetActive(true);
        label_def.gameObject.SetActive(true);
        sprite_type.gameObject.SetActive(true);
        sprite_card.transform.localPosition = new Vector3(1, -15, 1);
    }

    void SetMagicTrapCardDisplay()
    {

        label_atk.gameObject.SetActive(false);
        label_def.gameObject.SetActive(false);
        sprite_type.gameObject.SetActive(false);
        sprite_card.transform.localPosition = new Vector3(0, -2, 1);
    }

    /// <summary>
    /// An id with no CardData is skipped (GetNewItem shows its notice); the rest still load.
    /// </summary>
    void LoadCardData(List<SmartInt> cards, int index)
    {
        // Recurses once per id, so stack depth grows with deck size; the list is fully read before
        // any filtering runs.
        if (index >= cards.Count)
        {
            ShowBySelector();
            return;
        }
        var item = cards[index];
        CardData cd = CardDataManager.Instance.GetNewItem(item);
        if (cd != null)
        {
            mCardDatasCache.Add(cd);
        }
        // ++index passes the next position.
        LoadCardData(cards, ++index);
    }

    /// <summary>
    /// Run through Invoke from ShowBySelector, so the grid children destroyed there are gone before
    /// new ones are added; a later ShowBySelector cancels a pending run, so only one builds.
    /// </summary>
    void Show()
    {
        Debug.Log("Show");
        // The old tiles were already destroyed by ShowBySelector, so only the references are
        // dropped here.
        mCardgroupSelects.Clear();
        // These are copies so that matched entries can be removed: each deck copy of an id marks
        // only one tile, so two deck copies of id 5 against three id-5 cards select the first two
        // tiles.
        List<SmartInt> tempList = new List<SmartInt>(Window<CardGroupWnd>.instance.mGroup);
        List<SmartInt> NewCards = new List<SmartInt>(Window<CardGroupWnd>.instance.mCardGroupData.NewCards);
        int index = 0;
        for (int i = 0; i < mCardDatas.Count; i++)
        {
            var cardId = mCardDatas[i].ID;
            CardGroupSelect cgs = CardGroupSelect.Create();
            cgs.transform.parent = grid.transform;
            // In guide steps 4 and 8, tiles are named by card id; otherwise by zero-padded
            // position, so tile 7 becomes "0007".
            if (Singleton<UserInfoManager>.instance.userInfo.Guide == 4 || Singleton<UserInfoManager>.instance.userInfo.Guide == 8)
            {
                cgs.transform.name = cardId.ToString();
            }
            else
            {
                cgs.transform.name = i.ToString("D4");
            }
            cgs.transform.localScale = Vector3.one;
            cgs.transform.localPosition = new Vector3(0, 0, 0);
            cgs.mCardData = mCardDatas[i];
            int deckIndex = tempList.FindIndex(0, (SmartInt obj) => (int)obj == cardId);
            if (deckIndex >= 0)
            {
                tempList.RemoveAt(deckIndex);
                cgs.OnSetSelected(true);
                // OnClickSelect then runs on this tile as though its selection sprite had been
                // clicked.
                if (ChangeID > 0 && cardId == ChangeID)
                {
                    ChangeID = -1;
                    OnClickSelect(cgs.sprite_selected.gameObject);
                }
            }
            else
            {
                int newIndex = NewCards.FindIndex(0, (SmartInt obj) => (int)obj == cardId);
                if (newIndex >= 0)
                {
                    // Records the last new card's position as the scroll target when deck cards
                    // are not moved to the front.
                    if (!isFornt)
                    {
                        index = i;
                    }
                    NewCards.RemoveAt(newIndex);
                    cgs.mNew = true;
                }
                cgs.OnSetSelected(false);
            }
            // Focus changes go to OnClickLook, and clicks on the selection sprite go to
            // OnClickSelect, which reads the tile from the sprite's parent.
            UIHelper.Register(cgs.gameObject).onSelect = OnClickLook;
            UIHelper.Register(cgs.sprite_selected.gameObject).onClick = OnClickSelect;
            if (i == 0)
            {
                // Makes the first tile NGUI's selected object.
                UICamera.selectedObject = cgs.gameObject;
            }
            mCardgroupSelects.Add(cgs);
        }
        grid.repositionNow = true;
        Window<DataLoadingWnd>.instance.Hide();
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);

        // Scroll x is -index / maxPerLine (integer division) * cellWidth / 1.3; with index 9,
        // maxPerLine 4 and cellWidth 150 this gives -2 * 150 / 1.3 ≈ -230.8, and index 0 gives x
        // 0.
        SpringPanel.Begin(grid.transform.parent.gameObject, new Vector3(-index / grid.maxPerLine * grid.cellWidth / 1.3f, grid.transform.parent.localPosition.y, grid.transform.parent.localPosition.z), 10);
        // Guide steps 4 and 8 at Guide_Index 2 continue their tips once the grid exists.
        if (Singleton<UserInfoManager>.instance.userInfo.Guide == 4 && Singleton<UserInfoManager>.instance.Guide_Index == 2)
        {
            Window<OnlyClickTipsWnd>.instance.IntoGuid();
        }
        else if (Singleton<UserInfoManager>.instance.userInfo.Guide == 8 && Singleton<UserInfoManager>.instance.Guide_Index == 2)
        {
            Window<OnlyClickTipsWnd>.instance.IntoGuid();
        }
        UpdateCardGroupInfo();
    }

    void OnClickLook(GameObject go, bool selected)
    {

        Debug.Log(go.name);
        CardGroupSelect cgs = go.GetComponent<CardGroupSelect>();
        // The highlight frame follows focus, but details are refreshed only on gaining it.
        cgs.sprite_selectedkuang.enabled = selected;
        if (selected)
        {
            ShowCardInfo(cgs.mCardData);
        }
        // Any focus change, even losing focus, clears the new mark.
        OnCannelNewCard(cgs);
    }

    public void OnClickSelect(GameObject go)
    {
        // go is the selection sprite; its parent carries the tile component.
        CardGroupSelect cgs = go.transform.parent.GetComponent<CardGroupSelect>();
        if (cgs.mSelected)
        {
            // Removes only the first deck entry with this id and refunds its cost.
            int index = Window<CardGroupWnd>.instance.mGroup.FindIndex((SmartInt obj) => (int)obj == cgs.mCardData.ID);
            Window<CardGroupWnd>.instance.mGroup.RemoveAt(index);
            Window<CardGroupWnd>.instance.AddCost(-cgs.mCardData.Cost);
            cgs.OnSetSelected(false);
            Debug.Log(cgs.name);
        }
        else
        {
            // If AddCardCheck refuses the cost, nothing is added, but the labels still refresh and
            // the new mark is still cleared.
            if (Window<CardGroupWnd>.instance.AddCardCheck(cgs.mCardData.Cost))
            {
                Window<CardGroupWnd>.instance.mGroup.Add(cgs.mCardData.ID);
                Window<CardGroupWnd>.instance.AddCost(cgs.mCardData.Cost);
                Window<CardGroupPanel>.instance.currentSelectedCardId = cgs.mCardData.ID;
                cgs.OnSetSelected(true);
            }
        }
        UpdateCardGroupInfo();
        OnCannelNewCard(cgs);
    }

    void OnCannelNewCard(CardGroupSelect cgs)
    {
        if (cgs.mNew)
        {
            // The tile's new flag and sprite change only after the server answers without an
            // error; on an error the flag stays set, so the next touch sends the request again.
            Client.ExecuteEx(new CannelNewCard(cgs.mCardData.ID), (err, response) =>
            {
                if (!string.IsNullOrEmpty(response.error))
                {
                    Window<SystemInfoWnd>.instance.Open(response.error);
                }
                else
                {
                    cgs.mNew = false;
                    cgs.sprite_new.enabled = false;
                    // Dropping the id from NewCards stops the next Show from marking the card new
                    // again.
                    var index = Window<CardGroupWnd>.instance.mCardGroupData.NewCards.FindIndex((SmartInt obj) => (int)obj == cgs.mCardData.ID);
                    if (index >= 0)
                    {
                        Window<CardGroupWnd>.instance.mCardGroupData.NewCards.RemoveAt(index);
                    }
                }
            });
        }
    }

    public void SetSelectorCardSort(int index)
    {
        mSelectorCardSort = index;
        ShowBySelector();
    }

    public void SetSelectorCardType(int index)
    {
        // Maps selector positions 1 to 8 to CardDataType values; any other index is used as the
        // type itself, so 0 clears the filter.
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

    public void SetSelectorStar(int index)
    {
        mSelectorStar = index;
        ShowBySelector();
    }

    void ShowBySelector()
    {
        foreach (Transform child in grid.transform)
        {
            Destroy(child.gameObject);
        }
        // Picks one of four filters by which of type and star are zero; FindAll keeps the cache's
        // order.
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
            // 11 selects all monsters (type 11 and below), 21 all magic (12 to 21) and 31 all
            // traps (22 to 31); any other type matches exactly.
            if (mSelectorCardType == (int)CardDataType.Monster)
            {
                mCardDatas = mCardDatasCache.FindAll(obj => obj.Type <= mSelectorCardType);
            }
            else if (mSelectorCardType == (int)CardDataType.MagicSpell || mSelectorCardType == (int)CardDataType.MagicTrap)
            {
                mCardDatas = mCardDatasCache.FindAll(obj => obj.Type <= mSelectorCardType && obj.Type > mSelectorCardType - 10);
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
                // Same type ranges as the star-free branch, with a star match added.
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

        // 0 reverses load order, 1 and 2 order by attack (down, up), 3 and 4 by cost (down, up), 5
        // and 6 by defence (down, up); cases 2 and 6 then move monsters ahead of other cards,
        // keeping the sorted order within each group.
        switch ((int)mSelectorCardSort)
        {
            case 0:
                mCardDatas.Reverse();
                break;
            case 1:
                mCardDatas.Sort((x, y) => y.Atk.CompareTo(x.Atk));
                break;
            case 2:
                mCardDatas.Sort((x, y) => x.Atk.CompareTo(y.Atk));
                List<CardData> cds = new List<CardData>(mCardDatas.FindAll(obj => obj.Type <= (int)CardDataType.Monster));
                cds.AddRange(mCardDatas.FindAll(obj => obj.Type > (int)CardDataType.Monster));
                mCardDatas = cds;
                break;
            case 3:
                mCardDatas.Sort((x, y) => y.Cost.CompareTo(x.Cost));
                break;
            case 4:
                mCardDatas.Sort((x, y) => x.Cost.CompareTo(y.Cost));
                break;
            case 5:
                mCardDatas.Sort((x, y) => y.Def.CompareTo(x.Def));
                break;
            case 6:
                mCardDatas.Sort((x, y) => x.Def.CompareTo(y.Def));
                List<CardData> cds2 = new List<CardData>(mCardDatas.FindAll(obj => obj.Type <= (int)CardDataType.Monster));
                cds2.AddRange(mCardDatas.FindAll(obj => obj.Type > (int)CardDataType.Monster));
                mCardDatas = cds2;
                break;
            default:
                break;
        }

        // Stable partition: deck cards first, each deck copy claiming one card, with both groups
        // kept in their sorted order.
        if (isFornt)
        {
            List<SmartInt> tempList = new List<SmartInt>(Window<CardGroupWnd>.instance.mGroup);
            List<CardData> deckCards = new List<CardData>();
            List<CardData> otherCards = new List<CardData>();
            foreach (var item in mCardDatas)
            {
                int deckIndex = tempList.FindIndex(0, (SmartInt obj) => (int)obj == item.ID);
                if (deckIndex >= 0)
                {
                    deckCards.Add(item);
                    tempList.RemoveAt(deckIndex);
                }
                else
                {
                    otherCards.Add(item);
                }
            }
            deckCards.AddRange(otherCards);
            mCardDatas = deckCards;
        }

        CancelInvoke("Show");
        Invoke("Show", 0.1f);
    }

    void OnClickFornt()
    {
        // Flips deck-first ordering and rebuilds the grid.
        isFornt = !isFornt;
        ShowBySelector();
    }
}
