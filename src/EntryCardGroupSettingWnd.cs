/*
 * Lets the player choose which of their melee cards form the entry group and mark one of them as
 * the reward card, then sends that choice to the server. Open starts a short coroutine that
 * resolves the player's Group ids into mCardDatasCache. ShowBySelector filters and sorts that
 * cache into mCardDatas using the type, star and sort selectors, and Show rebuilds the grid of
 * EntryCard objects from it. Selection lives in mSelectedCardID and mTotalCost, which survive
 * filter changes because Show re-marks cards by id. OnClickJoin submits the ids and the reward id,
 * and Close empties every list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EntryCardGroupSettingWnd : Window<EntryCardGroupSettingWnd> {

    public Transform cardGrid;
    public UILabel label_name;
    public UILabel label_atk;
    public UILabel label_def;
    public UILabel label_cost;
    public UILabel label_infocost;
    public UISprite sprite_card;
    public UISprite sprite_kuang;
    public UISprite sprite_type;
    public UILabel label_type;
    public UILabel label_useinfo;
    public UILabel label_race;
    public UIGrid grid;
    public SelectorDrag sortSelectorDrag;
    public SelectorDrag starSelectorDrag;
    public SelectorDrag typeSelectorDrag;
    public UILabel label_cardgroup;
    public UILabel label_costtotal;
    /// <summary>
    /// Sum of Cost over the selected cards. OnClickSelect adds or subtracts each card's cost, Close
    /// resets it to 0, and UpdateInfo shows it.
    /// </summary>
    private int mTotalCost;
    /// <summary>
    /// Id of the card carrying the go_reward marker, sent as Reward by OnClickJoin. Close does not
    /// reset it, so Show re-marks the matching card whenever it appears again.
    /// </summary>
    private SmartInt selectedRewardID;
    public GameObject go_block;
    public Transform go_reward;
    /// <summary>
    /// True from OnClickReward until the next card is looked at; while true, OnClickLook makes that
    /// card the reward.
    /// </summary>
    public bool isRewardSelect;
    /// <summary>
    /// Stops Open from starting a second load while the window is open; Close clears it.
    /// </summary>
    private bool isOpen;
    /// <summary>
    /// Every CardData that resolved from the player's Group ids, in Group order, unfiltered; each
    /// filter pass starts from this list.
    /// </summary>
    private List<CardData> mCardDatasCache = new List<CardData>();
    /// <summary>
    /// Filtered and sorted list that Show builds the grid from, replaced on every ShowBySelector.
    /// </summary>
    private List<CardData> mCardDatas = new List<CardData>();
    /// <summary>
    /// Selected EntryCard objects that are currently in the grid; cleared whenever the grid is
    /// rebuilt.
    /// </summary>
    private List<EntryCard> mEntryCards = new List<EntryCard>();
    /// <summary>
    /// Ids of the selected cards in the order they were picked; this list, not the grid, is what
    /// OnClickJoin submits.
    /// </summary>
    private List<SmartInt> mSelectedCardID = new List<SmartInt>();
    /// <summary>
    /// -1, set in Start, falls to the default branch of the sort switch, so the cache order is
    /// kept.
    /// </summary>
    private int mSelectorCardSort;
    /// <summary>
    /// 0 means no type filter; any other value is a CardDataType number chosen in
    /// SetSelectorCardType.
    /// </summary>
    private int mSelectorCardType;
    /// <summary>
    /// 0 means no star filter; any other value must equal a card's Star.
    /// </summary>
    private int mSelectorStar;

    public override void OnAwkae() {
        base.OnAwkae();
    }


    /// <summary>
    /// Binds each selector drag to its setter, and each setter rebuilds the grid; go_block stays
    /// hidden until a reward pick begins.
    /// </summary>
    void Start() {
        mSelectorCardSort = -1;
        mSelectorCardType = 0;
        mSelectorStar = 0;
        sortSelectorDrag.Bind(SetSelectorCardSort);
        starSelectorDrag.Bind(SetSelectorStar);
        typeSelectorDrag.Bind(SetSelectorCardType);
        UIHelper.SetActive(go_block, false);
    }


    /// <summary>
    /// Arms reward mode; the next card selected through OnClickLook becomes the reward.
    /// </summary>
    void OnClickReward() {
        UIHelper.SetActive(go_block, true);
        isRewardSelect = true;
    }


    /// <summary>
    /// Parents go_reward under the card at its local origin, so the marker moves with the card when
    /// the grid repositions.
    /// </summary>
    void SelectedReward(EntryCard card) {
        selectedRewardID = card.mCardData.ID;
        UIHelper.SetActive(go_reward.gameObject, true);
        go_reward.parent = card.transform;
        go_reward.localPosition = Vector3.zero;
        UIHelper.SetActive(go_block, false);
        isRewardSelect = false;
    }

	/// <summary>
	/// Copies the selected ids because Close clears mSelectedCardID, which would otherwise empty
	/// the list just handed to meleePlayer and the request. meleePlayer is updated before the
	/// reply, so it holds the new cards even if the server rejects them.
	/// </summary>
	void OnClickJoin () {
        List<SmartInt> ids = new List<SmartInt>(mSelectedCardID);

        Singleton<MeleeManager>.instance.meleePlayer.Cards = ids;
        MeleeCardSettingDto cardSetting = new MeleeCardSettingDto();
        cardSetting.Cards = ids;
        cardSetting.Reward = selectedRewardID;
        Singleton<MeleeManager>.instance.meleePlayer.RewardCard = selectedRewardID;
        Client.ExecuteEx(new MeleeCardSettingRequest(cardSetting), delegate(string err, Response response) {
            // The branch depends only on response.error; err is not checked. On error the window
            // stays open for another try.
            if(!string.IsNullOrEmpty(response.error)) {
                Window<TipsWnd>.instance.Open(response.error);
            } else {
                Close();
                Window<MeleeMainWnd>.instance.meleeinfo.Join = true;
                Window<EntryAllCardWnd>.instance.Open();
            }
        });
	}


    /// <summary>
    /// onSelect handler for a card: toggles its highlight frame, shows its details when selected,
    /// and in reward mode also moves the reward marker to it.
    /// </summary>
    void OnClickLook(GameObject go, bool selected) {
        EntryCard ec = go.GetComponent<EntryCard>();
        ec.sprite_selectedkuang.enabled = selected;
        if (selected) {
            ShowCardInfo(ec.mCardData);
        }

        if(isRewardSelect) {
            SelectedReward(ec);
        }
    }

    /// <summary>
    /// The click lands on the card's sprite_selected child, so the EntryCard is read from the
    /// parent. Each click toggles the card in or out of the group and keeps the count and cost
    /// labels in step.
    /// </summary>
    public void OnClickSelect(GameObject go) {
        EntryCard ec = go.transform.parent.GetComponent<EntryCard>();
        if(ec.mSelected) {
            // The card is found by CardData id.
            int index = mEntryCards.FindIndex(delegate(EntryCard obj) {
                return obj.mCardData.ID == ec.mCardData.ID;
            });
            mEntryCards.RemoveAt(index);
            ec.OnSetSelected(false);
            mSelectedCardID.Remove(ec.mCardData.ID);
            mTotalCost -= ec.mCardData.Cost;
        } else {
            // At the cap, for example 20 ids chosen with CardMax 20, the click returns before any
            // state changes and gives no feedback.
            if(mSelectedCardID.Count >= Singleton<MeleeManager>.instance.meleePlayer.CardMax) {
                return;
            }
            mEntryCards.Add(ec);
            mSelectedCardID.Add(ec.mCardData.ID);
            mTotalCost += ec.mCardData.Cost;
            ec.OnSetSelected(true);
        }
        UpdateInfo();
    }

    /// <summary>
    /// Does nothing without a meleePlayer. Shows the loading window and starts the open tween
    /// before loading begins.
    /// </summary>
    public void Open() {
        if(Singleton<MeleeManager>.instance.meleePlayer != null) {
            if (isOpen) {
                return;
            }
            isOpen = true;
            Window<DataLoadingWnd>.instance.Show();
            UIHelper.TweenPlay(gameObject);
            StartCoroutine(IOpen());
        }
    }

    IEnumerator IOpen() {
        // Loading starts 0.3 s after the open tween begins.
        yield return new WaitForSeconds(0.3f);
        LoadEntryCards(Singleton<MeleeManager>.instance.meleePlayer.Group, 0);
    }

    /// <summary>
    /// go_reward is moved out of the grid first, because it may be a child of a card, and
    /// destroying a card also destroys its children. Cards are destroyed 0.5 s later.
    /// </summary>
    void Close() {
        go_reward.transform.parent = grid.transform.parent;
        UIHelper.SetActive(go_reward.gameObject, false);
        isOpen = false;
        mEntryCards.Clear();
        mCardDatasCache.Clear();
        mCardDatas.Clear();
        mSelectedCardID.Clear();
        mTotalCost = 0;
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
        foreach (Transform obj in grid.transform) {
            UnityEngine.Object.Destroy(obj.gameObject, 0.5f);
        }
    }

    /// <summary>
    /// For example, 3 cards selected with CardMax 20 shows "3/20".
    /// </summary>
    void UpdateInfo() {
        label_cardgroup.text = mSelectedCardID.Count.ToString() + "/" + Singleton<MeleeManager>.instance.meleePlayer.CardMax.ToString();
        label_costtotal.text = mTotalCost.ToString();
    }

    /// <summary>
    /// Recursive load with one call per card. A card id with no CardData is skipped.
    /// </summary>
    void LoadEntryCards(List<SmartInt> cards, int index) {
        // Past the last id: the labels are refreshed and the grid is built once, from the full
        // cache. For example, with ids A, B and C where B has no CardData, the cache ends as A and
        // C.
        if(index >= cards.Count) {
            UpdateInfo();
            ShowBySelector();
            return;
        }
        SmartInt cardID = cards[index];
        CardData cardData = CardDataManager.Instance.GetNewItem(cardID);
        if (cardData != null) {
            mCardDatasCache.Add(cardData);
        }
        // ++index passes the next position; recursion depth equals the number of ids.
        LoadEntryCards(cards, ++index);
    }

    /// <summary>
    /// Builds one EntryCard per entry of mCardDatas and restores the selection and reward marker
    /// for each one.
    /// </summary>
    void Show() {
        for(int i = 0; i < mCardDatas.Count; i++) {
            EntryCard card = EntryCard.Create();
            card.transform.parent = grid.transform;
            // The zero-padded name, such as 7 becoming "0007", makes name order match list order.
            card.transform.name = i.ToString("D4");
            card.transform.localScale = Vector3.one;
            card.transform.localPosition = new Vector3(0f, 0f, -1f);
            SmartInt id = mCardDatas[i].ID;
            card.mCardData = mCardDatas[i];
            // mEntryCards was cleared by ShowBySelector, so selected cards are added back here as
            // they are recreated.
            if (mSelectedCardID.Contains(id)) {
                mEntryCards.Add(card);
                card.OnSetSelected(true);
            } else {
                card.OnSetSelected(false);
            }
            if((int)selectedRewardID == (int)id) {
                SelectedReward(card);
            }
            UIHelper.Register(card.gameObject).onSelect = OnClickLook;
            UIHelper.Register(card.sprite_selected.gameObject).onClick = OnClickSelect;
            // The first card is made the UI selection and its details are shown, so the info panel
            // is never empty while cards exist.
            if(i == 0) {
                UICamera.selectedObject = card.gameObject;
                OnClickLook(card.gameObject, true);
            }
        }
        grid.repositionNow = true;
        Window<DataLoadingWnd>.instance.Hide();
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
        // Springs the grid's parent back to x 0 while keeping its y and z, returning the list to
        // its start.
        SpringPanel.Begin(grid.transform.parent.gameObject, new Vector3(0f, grid.transform.parent.localPosition.y, grid.transform.parent.localPosition.z), 10f);
    }

    void SetSelectorCardSort(int sort) {
        mSelectorCardSort = sort;
        ShowBySelector();
    }

    /// <summary>
    /// Maps drag positions 1–8 to CardDataType values. Any other index, including 0, is stored as
    /// it is, so 0 leaves the type filter off.
    /// </summary>
    void SetSelectorCardType(int index) {
        if(index == 1) {
            mSelectorCardType = (int)CardDataType.Monster;
        } else if(index == 2) {
            mSelectorCardType = (int)CardDataType.MagicSpell;
        } else if(index == 3) {
            mSelectorCardType = (int)CardDataType.MagicTrap;
        } else if(index == 4) {
            mSelectorCardType = (int)CardDataType.CMonsterWater;
        } else if(index == 5) {
            mSelectorCardType = (int)CardDataType.CMonsterFire;
        } else if(index == 6) {
            mSelectorCardType = (int)CardDataType.CMonsterWood;
        } else if(index == 7) {
            mSelectorCardType = (int)CardDataType.CMonsterEarth;
        } else if(index == 8) {
            mSelectorCardType = (int)CardDataType.CMonsterGold;
        } else {
            mSelectorCardType = index;
        }
        ShowBySelector();
    }

    void SetSelectorStar(int star) {
        mSelectorStar = star;
        ShowBySelector();
    }

    /// <summary>
    /// Rebuilds the grid from mCardDatasCache. It detaches the reward marker before destroying the
    /// cards, then filters by type and star, where 0 skips a filter. The Monster type also matches
    /// every type numbered at or below Monster. Finally it sorts by mSelectorCardSort and calls
    /// Show.
    /// </summary>
    void ShowBySelector() {
        go_reward.transform.parent = grid.transform.parent;
        UIHelper.SetActive(go_reward.gameObject, false);
        mEntryCards.Clear();
        foreach (Transform obj in grid.transform) {
            UnityEngine.Object.Destroy(obj.gameObject);
        }
        if (mSelectorCardType == 0 && mSelectorStar == 0) {
            // A copy, so later Reverse or Sort calls never reorder the cache.
            mCardDatas = new List<CardData>(mCardDatasCache);
        } else if (mSelectorCardType == 0) {
            mCardDatas = mCardDatasCache.FindAll(delegate(CardData obj) {
                return obj.Star == mSelectorStar;
            });
        } else if (mSelectorStar == 0) {
            if (mSelectorCardType == (int)CardDataType.Monster) {
                mCardDatas = mCardDatasCache.FindAll(delegate(CardData obj) {
                    return obj.Type <= mSelectorCardType;
                });
            } else {
                mCardDatas = mCardDatasCache.FindAll(delegate(CardData obj) {
                    return obj.Type == mSelectorCardType;
                });
            }
        } else {
            if (mSelectorCardType == (int)CardDataType.Monster) {
                mCardDatas = mCardDatasCache.FindAll(delegate(CardData obj) {
                    return obj.Type <= mSelectorCardType && obj.Star == mSelectorStar;
                });
            } else {
                mCardDatas = mCardDatasCache.FindAll(delegate(CardData obj) {
                    return obj.Type == mSelectorCardType && obj.Star == mSelectorStar;
                });
            }
        }

        // 0 reverses load order; 1/2 sort by Atk descending/ascending; 3/4 by Cost; 5/6 by Def.
        // Cases 2 and 6 then put monsters first. Any other value keeps the filtered order.
        // List.Sort is not stable, so cards with equal values may swap.
        switch (mSelectorCardSort) {
            case 0:
                mCardDatas.Reverse();
                break;
            case 1:
                mCardDatas.Sort(delegate(CardData x, CardData y) {
                    return y.Atk.CompareTo(x.Atk);
                });
                break;
            case 2:
                mCardDatas.Sort(delegate(CardData x, CardData y) {
                    return x.Atk.CompareTo(y.Atk);
                });
                // FindAll keeps order, so each part stays sorted. For example, monster atk 500 and
                // 300 and a spell with atk 0 become 300, 500, then the spell.
                List<CardData> monstersFirstByAtk = new List<CardData>(mCardDatas.FindAll(delegate(CardData obj) {
                    return obj.Type <= (int)CardDataType.Monster;
                }));
                monstersFirstByAtk.AddRange(mCardDatas.FindAll(delegate(CardData obj) {
                    return obj.Type > (int)CardDataType.Monster;
                }));
                mCardDatas = monstersFirstByAtk;
                break;
            case 3:
                mCardDatas.Sort(delegate(CardData x, CardData y) {
                    return y.Cost.CompareTo(x.Cost);
                });
                break;
            case 4:
                mCardDatas.Sort(delegate(CardData x, CardData y) {
                    return x.Cost.CompareTo(y.Cost);
                });
                break;
            case 5:
                mCardDatas.Sort(delegate(CardData x, CardData y) {
                    return y.Def.CompareTo(x.Def);
                });
                break;
            case 6:
                mCardDatas.Sort(delegate(CardData x, CardData y) {
                    return x.Def.CompareTo(y.Def);
                });
                List<CardData> monstersFirstByDef = new List<CardData>(mCardDatas.FindAll(delegate(CardData obj) {
                    return obj.Type <= (int)CardDataType.Monster;
                }));
                monstersFirstByDef.AddRange(mCardDatas.FindAll(delegate(CardData obj) {
                    return obj.Type > (int)CardDataType.Monster;
                }));
                mCardDatas = monstersFirstByDef;
                break;
            default:
                break;
        }
        
        Show();
    }

    /// <summary>
    /// Fills the info panel in one of three layouts, chosen by Type: at or below Monster, at or
    /// below MagicSpell, or anything higher. Star icons are the first Star children of cardGrid.
    /// </summary>
    void ShowCardInfo(CardData cd) {
        label_name.text = cd.Name;
        label_type.text = cd.GetTypeInfo();
        label_useinfo.text = cd.GetEffectInfo();
        label_race.text = cd.GetRaceInfo();

        if (cd.Type <= (int)CardDataType.Monster) {
            SetMonsterCardDisplay();
            // For monsters x = 5 - 5 × (Star - 1); Star 3 gives -5. The other branches leave out
            // the 5, so Star 3 gives -10.
            cardGrid.transform.localPosition = new Vector3((5 + (cd.Star - 1) * -5), 69f, 0f);
            // cacheText serves as the format string, with the value in place of {0}.
            label_atk.text = string.Format(label_atk.cacheText, cd.Atk);
            label_def.text = string.Format(label_def.cacheText, cd.Def);
            sprite_kuang.spriteName = "Monster_kuang";
            
        } else if(cd.Type <= (int)CardDataType.MagicSpell) {
            
            SetMagicTrapCardDisplay();
            cardGrid.transform.localPosition = new Vector3(((cd.Star - 1) * -5), 69f, 0f);
            sprite_kuang.spriteName = "magic_kuang";
        } else {
            SetMagicTrapCardDisplay();
            cardGrid.transform.localPosition = new Vector3(((cd.Star - 1) * -5), 69f, 0f);
            sprite_kuang.spriteName = "xianjing_kuang";
        }
        // For example, Star 3 turns on children 0–2 and turns off the rest.
        for (int i = 0; i < cardGrid.childCount; i++) {
            if (cd.Star > i) {
                UIHelper.SetActive(cardGrid.GetChild(i).gameObject, true);
            } else {
                UIHelper.SetActive(cardGrid.GetChild(i).gameObject, false);
            }
        }
        // Either cost label may be left unassigned, so each is checked before use.
        if (label_cost != null) { 
            label_cost.text = string.Format(label_cost.cacheText, cd.Cost);
        }
        if(label_infocost != null) {
            label_infocost.text = cd.Cost.ToString();
        }

        cd.Setting(sprite_card, sprite_kuang, sprite_type);
    }

    /// <summary>
    /// Shows the attack, defence and type widgets and moves the card picture to the monster
    /// position.
    /// </summary>
    void SetMonsterCardDisplay() {
        label_atk.gameObject.SetActive(true);
        label_def.gameObject.SetActive(true);
        sprite_type.gameObject.SetActive(true);
        sprite_card.transform.localPosition = new Vector3(1f, -15f, 1f);
    }

    /// <summary>
    /// Hides the monster-only widgets and moves the card picture to the spell and trap position.
    /// </summary>
    void SetMagicTrapCardDisplay() {
        label_atk.gameObject.SetActive(false);
        label_def.gameObject.SetActive(false);
        sprite_type.gameObject.SetActive(false);
        sprite_card.transform.localPosition = new Vector3(0f, -2f, 1f);
    }

}
