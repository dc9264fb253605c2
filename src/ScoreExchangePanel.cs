/*
 * Trades owned cards for score. Open copies the user's card list, drops one copy for each group
 * entry, and loads the rest into mCardDatasCache. ShowBySelector then filters and sorts that cache
 * into mCardDatas, and Show rebuilds the grid cells from it. Selecting cells fills mSelectedCards,
 * and UpdateInfo adds their Score to shellscore. OnClickSure sends the selected IDs. On success,
 * IOnClickSure removes them from the user's cards, and IRemoveAllSelectedCard removes them from
 * the cache and redraws. The three SelectorDrag widgets bound in Start set the sort, star and type
 * filters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScoreExchangePanel : MonoBehaviour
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
	public UILabel label_shellscore;
	public UILabel label_selectCount;
	public UILabel label_count;
	public SelectorDrag sortSelectorDrag;
	public SelectorDrag starSelectorDrag;
	public SelectorDrag typeSelectorDrag;
	public GameObject go_Card;
	/// <summary>
	/// Running total of the Score of the selected cards, shown in label_shellscore.
	/// </summary>
	SmartInt shellscore;
	bool isOpen = false;
	/// <summary>
	/// Start sets this to -1, which matches no sort case, so the list keeps cache order until a
	/// sort is picked.
	/// </summary>
	SmartInt mSelectorCardSort;
	SmartInt mSelectorCardType;
	SmartInt mSelectorStar;
	/// <summary>
	/// When true, Show marks every new cell as selected and counts its score.
	/// </summary>
	bool mSelectedAll = false;
	/// <summary>
	/// True from the trade request until the redraw after success, or until the error reply, so
	/// repeated clicks are ignored.
	/// </summary>
	bool onClickSure;
	/// <summary>
	/// mCardDatasCache holds every tradeable card loaded on Open. mCardDatas is the filtered and
	/// sorted view of it that the grid shows.
	/// </summary>
	List<CardData> mCardDatasCache = new List<CardData>();
	List<CardData> mCardDatas = new List<CardData>();
	List<CardGroupSelect> mSelectedCards = new List<CardGroupSelect>();

	public void Close ()
	{
		isOpen = false;
		mCardDatasCache.Clear ();
		mCardDatas.Clear ();
		UIHelper.TweenPlay (gameObject, AnimationOrTween.Direction.Forward);
		foreach (Transform item in grid.transform) {
			// Cells are destroyed with a 0.5 s delay, not at once. mSelectedCards is left as is
			// and is cleared by the next Open.
			Destroy (item.gameObject,0.5f);
		}
	}

	public void Open ()
	{
		// A second Open while the panel is open does nothing, so the cache is not loaded twice.
		if (isOpen)
			return;

		isOpen = true;
		shellscore = 0;

		mSelectedAll = false;
		mSelectedCards.Clear ();

		Window<DataLoadingWnd>.instance.Show ();

		// Both lists are copied, so removing entries below leaves the user's stored lists
		// unchanged.
		List<SmartInt> group = new List<SmartInt> (Singleton<UserInfoManager>.instance.cardGroupData.Group);
		List<SmartInt> cards = new List<SmartInt> (Singleton<UserInfoManager>.instance.cardGroupData.Cards);

		// Each group entry removes only one matching copy. For example, Cards {5,5,7} with Group
		// {5} leaves {5,7}, so only copies beyond those in the group are offered.
		for (int i = 0; i < group.Count; ++i) {
			int index = cards.FindIndex (delegate(SmartInt obj) {
				return obj == group [i];
			});
			if (index >= 0) {
				cards.RemoveAt (index);
			}
		}

		// Loading is synchronous: LoadCardData ends by calling ShowBySelector, so the grid is
		// built before the tween starts.
		LoadCardData (cards, 0);
		UIHelper.TweenPlay (gameObject, AnimationOrTween.Direction.Reverse);
	}

	// Use this for initialization
	void Start ()
	{
		// Binding happens before the login check, so the selectors report changes even when Start
		// returns early.
		sortSelectorDrag.Bind (SetSelectorCardSort);
		starSelectorDrag.Bind (SetSelectorStar);
		typeSelectorDrag.Bind (SetSelectorCardType);
		if (Singleton<UserInfoManager>.instance.loginData == null) {
			return;
		}
		// The filters are set here only when login data exists.
		mSelectorCardSort = -1;
		mSelectorCardType = 0;
		mSelectorStar = 0;

		if (Singleton<UserInfoManager>.instance.MyRankInfo == null) {
			// Rank info is fetched once if missing. IOnClickSure adds traded points to it later.
			Client.ExecuteEx (new GetUserRankInfoRequest (), delegate(string err, Response response) {
				if (!string.IsNullOrEmpty (response.error)) {
					Window<SystemInfoWnd>.instance.Open (response.error);
				} else {
					print (response.data);
					Singleton<UserInfoManager>.instance.MyRankInfo = response.Parse<RankInfo> ();
				}
			});
		}
	}

	private void LoadCardData (List<SmartInt> cards, int index)
	{
		// The recursion goes one level per card. For 3 cards, indexes 0, 1 and 2 load, then index
		// 3 reaches this end case and draws the grid.
		if (index >= cards.Count) {
			ShowBySelector ();
			return;
		}
		SmartInt id = cards [index];
		CardData card = CardDataManager.Instance.GetNewItem (id);
		// If GetNewItem returns null the card is skipped and the recursion goes on.
		if (card != null) {
			mCardDatasCache.Add (card);
		}
		LoadCardData (cards, ++index);
	}

	private void Show ()
	{
		// The detail panel is hidden while the list is empty. ShowCardInfo turns it on again.
		if (mCardDatas.Count <= 0) {
			// 暂无数据
			go_Card.SetActive (false);
		}
		for (int i = 0; i < mCardDatas.Count; ++i) {
			CardGroupSelect card = CardGroupSelect.Create ();
			card.transform.parent = grid.transform;
			// The index is zero-padded, e.g. 7 becomes "0007", so names sort in the same order as
			// the list.
			card.transform.name = i.ToString ("D4");
			card.transform.localScale = Vector3.one;
			card.transform.localPosition = new Vector3 (0, 0, 0);
			card.mCardData = mCardDatas [i];
			// Under select-all, each cell's Score is added here directly. UpdateInfo(0) below then
			// only refreshes the labels.
			card.OnSetSelected (mSelectedAll);
			if (mSelectedAll) {
				mSelectedCards.Add (card);
				shellscore += card.mCardData.Score;
			}
			UIHelper.Register (card.gameObject).onSelect = OnClickLook;
			UIHelper.Register (card.sprite_selected.gameObject).onClick = OnClickSelect;
			if (i == 0) {
				// Selects the first cell, so its details can show through the onSelect handler.
				UICamera.selectedObject = card.gameObject;
			}
		}
		grid.repositionNow = true;
		
		// Springs the scroll panel to x 0, keeping y and z, so a rebuilt list starts from its
		// beginning.
		SpringPanel.Begin (grid.transform.parent.gameObject, new Vector3 (0, grid.transform.parent.localPosition.y, grid.transform.parent.localPosition.z), 10);
		UpdateInfo (0);
		Window<DataLoadingWnd>.instance.Hide ();
	}

	public void SetSelectorCardSort (int sort)
	{
		mSelectorCardSort = sort;
		ShowBySelector ();
	}

	public void SetSelectorCardType (int index)
	{
		// Selector positions 1 to 8 map to CardDataType values. Any other index is stored as
		// given, and 0 means no type filter.
		if (index == 1)
			mSelectorCardType = (int)CardDataType.Monster;
		else if (index == 2)
			mSelectorCardType = (int)CardDataType.MagicSpell;
		else if (index == 3)
			mSelectorCardType = (int)CardDataType.MagicTrap;
		else if (index == 4)
			mSelectorCardType = (int)CardDataType.CMonsterWater;
		else if (index == 5)
			mSelectorCardType = (int)CardDataType.CMonsterFire;
		else if (index == 6)
			mSelectorCardType = (int)CardDataType.CMonsterWood;
		else if (index == 7)
			mSelectorCardType = (int)CardDataType.CMonsterEarth;
		else if (index == 8)
			mSelectorCardType = (int)CardDataType.CMonsterGold;
		else
			mSelectorCardType = index;
		ShowBySelector ();
	}

	public void SetSelectorStar (int star)
	{
		mSelectorStar = star;
		ShowBySelector ();
	}

	private void ShowBySelector ()
	{
		foreach (Transform item in grid.transform) {
			Destroy (item.gameObject);
		}
		// The destroyed cells leave the selection; Show selects the new ones again under select-all.
		mSelectedCards.Clear ();
		shellscore = 0;
		// There are four cases: no filter copies the cache, star only, type only, or type and star
		// together.
		if (mSelectorCardType == 0 && mSelectorStar == 0) {
			mCardDatas = new List<CardData> (mCardDatasCache);
		} else if (mSelectorCardType == 0) {
			mCardDatas = mCardDatasCache.FindAll (delegate(CardData obj) {
				return obj.Star == mSelectorStar;
			});
		} else if (mSelectorStar == 0) {
			// Monster matches every type at or below its value. Other types must match exactly.
			if (mSelectorCardType == (int)CardDataType.Monster) {
				mCardDatas = mCardDatasCache.FindAll (delegate(CardData obj) {
					return obj.Type <= mSelectorCardType;
				});
			} else {
				mCardDatas = mCardDatasCache.FindAll (delegate(CardData obj) {
					return obj.Type == mSelectorCardType;
				});
			}
		} else {
			if (mSelectorCardType == (int)CardDataType.Monster) {
				mCardDatas = mCardDatasCache.FindAll (delegate(CardData obj) {
					return obj.Type <= mSelectorCardType && obj.Star == mSelectorStar;
				});
			} else {
				mCardDatas = mCardDatasCache.FindAll (delegate(CardData obj) {
					return obj.Type == mSelectorCardType && obj.Star == mSelectorStar;
				});
			}
		}
		// Sort codes: 0 reverses cache order, 1 and 2 sort attack down and up, 3 and 4 sort cost
		// down and up, 5 and 6 sort defense down and up. Any other value, such as -1, keeps the
		// filtered order.
		switch (mSelectorCardSort) {
		case 0:
			mCardDatas.Reverse ();
			break;
		case 1:
			mCardDatas.Sort (delegate(CardData x, CardData y) {
				return y.Atk.CompareTo (x.Atk);
			});
			break;
		case 2:
			mCardDatas.Sort (delegate(CardData x, CardData y) {
				return x.Atk.CompareTo (y.Atk);
			});
			// 解决魔法陷阱攻击力问题
			List<CardData> cds = new List<CardData> (mCardDatas.FindAll (delegate(CardData obj) {
				return obj.Type <= CardType.MonsterCard;
			}));
			cds.AddRange (mCardDatas.FindAll (delegate(CardData obj) {
				return obj.Type > CardType.MonsterCard;
			}));
			mCardDatas = cds;
			break;
		case 3:
			mCardDatas.Sort (delegate(CardData x, CardData y) {
				return y.Cost.CompareTo (x.Cost);
			});
			break;
		case 4:
			mCardDatas.Sort (delegate(CardData x, CardData y) {
				return x.Cost.CompareTo (y.Cost);
			});
			break;
		case 5:
			mCardDatas.Sort (delegate(CardData x, CardData y) {
				return y.Def.CompareTo (x.Def);
			});
			break;
		case 6:
			mCardDatas.Sort (delegate(CardData x, CardData y) {
				return x.Def.CompareTo (y.Def);
			});
			// 解决魔法陷阱攻击力问题
			List<CardData> cds2 = new List<CardData> (mCardDatas.FindAll (delegate(CardData obj) {
				return obj.Type <= CardType.MonsterCard;
			}));
			cds2.AddRange (mCardDatas.FindAll (delegate(CardData obj) {
				return obj.Type > CardType.MonsterCard;
			}));
			mCardDatas = cds2;
			break;
		default:
			break;
		}
		Show ();
	}

	void OnClickAllSelect ()
	{
		// Only cells currently in the grid take part. Each selected cell's Score goes through
		// UpdateInfo, so shellscore ends as their sum. Deselecting resets it to 0 and only
		// refreshes the labels.
		mSelectedCards.Clear ();
		mSelectedAll = !mSelectedAll;
		shellscore = 0;

		foreach (Transform item in grid.transform) {
			CardGroupSelect card = item.GetComponent<CardGroupSelect> ();
			card.OnSetSelected (mSelectedAll);
			if (mSelectedAll) {
				mSelectedCards.Add (card);
				UpdateInfo (card.mCardData.Score);
			} else {
				UpdateInfo (0);
			}
		}
	}

	void OnClickSure ()
	{
		// The flag is cleared in the error branch of the reply or at the end of
		// IRemoveAllSelectedCard.
		if (onClickSure) {
			return;
		}
		Window<DataLoadingWnd>.instance.Show ();
		onClickSure = true;
		StartCoroutine (IOnClickSure ());
	}

	IEnumerator IOnClickSure ()
	{
		// The total and the IDs are read from the selection at click time, before the wait.
		SmartInt scoreTotal = 0;
		List<SmartInt> ids = new List<SmartInt> ();
		foreach (var item in mSelectedCards) {
			scoreTotal += item.mCardData.Score;
			ids.Add (item.mCardData.ID);
		}
		yield return new WaitForSeconds (0.3f);
		Client.ExecuteEx (new ExchangeScoreRequest (ids), delegate (string err, Response response) {
			if (string.IsNullOrEmpty (response.error)) {
				var rank = Singleton<UserInfoManager>.instance.MyRankInfo;
				// The points are added locally on success with no rank refresh, so the shown rank
				// reflects the trade at once; with no rank info loaded there is none to add to.
				if (rank != null) {
					// scoreTotal is the sum computed above. For example, two cards worth 30 and 50
					// add 80.
					rank.Score += scoreTotal;
				}
				shellscore = 0;
				// Removes one stored copy from the user's Cards for each sold ID, so duplicates of
				// a card that were not sold stay.
				foreach (var soldId in ids) {
					Singleton<UserInfoManager>.instance.cardGroupData.Cards.RemoveAt (
						Singleton<UserInfoManager>.instance.cardGroupData.Cards.FindIndex (delegate(SmartInt obj) {
							return obj == soldId;
						}));
				}
				RemoveAllSelectedCard ();
			} else {
				Window<SystemInfoWnd>.instance.Open (response.error);
				onClickSure = false;
				Window<DataLoadingWnd>.instance.Hide ();
			}
			
		});
	}

	private void RemoveAllSelectedCard ()
	{
		// The cells are destroyed here, but the CardGroupSelect references in mSelectedCards stay
		// readable until the delayed coroutine has used their card data.
		foreach (var card in grid.children) {
			Destroy (card.gameObject);
		}
		StartCoroutine (IRemoveAllSelectedCard ());
	}

	IEnumerator IRemoveAllSelectedCard ()
	{
		yield return new WaitForSeconds (0.1f);
		// Removes one cache entry for each traded card, matched by ID.
		foreach (var item in mSelectedCards) {
			int index = mCardDatasCache.FindIndex (delegate(CardData obj) {
				return obj.ID == item.mCardData.ID;
			});
			mCardDatasCache.RemoveAt (index);
		}
		// The traded cards are gone, so the rebuilt cells start unselected.
		mSelectedAll = false;
		// ShowBySelector rebuilds the grid, and its Show call hides the loading window opened by
		// OnClickSure. The following UpdateInfo(0) refreshes the counts after the selection is
		// cleared.
		ShowBySelector ();
		mSelectedCards.Clear ();
		UpdateInfo (0);
		onClickSure = false;
	}

	void OnClickSelect (GameObject go)
	{
		// The click target is the cell's sprite_selected child, so the component sits on its
		// parent.
		CardGroupSelect card = go.transform.parent.GetComponent<CardGroupSelect> ();
		// Each click toggles the cell and adds or subtracts its Score, keeping shellscore equal to
		// the sum over mSelectedCards.
		if (!card.mSelected) {
			card.OnSetSelected (true);
			mSelectedCards.Add (card);
			UpdateInfo (card.mCardData.Score);
		} else {
			card.OnSetSelected (false);
			mSelectedCards.Remove (card);
			UpdateInfo (-card.mCardData.Score);
		}
	}

	void OnClickLook (GameObject go, bool selected)
	{
		CardGroupSelect card = go.GetComponent<CardGroupSelect> ();
		// The highlight frame follows selection, and the details update only when a cell becomes
		// selected.
		card.sprite_selectedkuang.enabled = selected;
		if (selected) {
			ShowCardInfo (card.mCardData);
		}
	}

	private void UpdateInfo (SmartInt val)
	{
		// Adds the change to the running total, e.g. 30 then 50 gives 80, then refreshes the shown
		// and selected counts.
		shellscore += val;
		label_shellscore.text = shellscore.ToString ();
		label_count.text = mCardDatas.Count.ToString ();
		label_selectCount.text = mSelectedCards.Count.ToString ();
	}
	
	public void ShowCardInfo (CardData cd)
	{
		go_Card.SetActive (true);
		label_name.text = cd.Name;
		label_type.text = cd.GetTypeInfo ();
		label_useinfo.text = cd.GetEffectInfo ();
		label_race.text = cd.GetRaceInfo ();
		label_infocost.text = cd.Cost.ToString ();
		if (cd.Type <= CardType.MonsterCard) {
			SetMonsterCardDisplay ();
			// Uses the same star offsets as the grid cells, but with y 69.
			cardGrid.transform.localPosition = new Vector3 (10 + (cd.Star - 1) * -5, 69, 0);
			label_atk.text = string.Format (label_atk.cacheText, cd.Atk);
			label_def.text = string.Format (label_def.cacheText, cd.Def);
			sprite_kuang.spriteName = "Monster_kuang";
		} else if (cd.Type <= CardType.MagicCard) {
			SetMagicTrapCardDisplay ();
			cardGrid.transform.localPosition = new Vector3 ((cd.Star - 1) * -5, 69, 0);
			sprite_kuang.spriteName = "magic_kuang";
		} else {
			SetMagicTrapCardDisplay ();
			cardGrid.transform.localPosition = new Vector3 ((cd.Star - 1) * -5, 69, 0);
			sprite_kuang.spriteName = "xianjing_kuang";
		}
		// Turns on the first Star children. For example, Star 3 with 5 star icons shows icons 0 to
		// 2 and hides 3 and 4.
		for (int i = 0; i < cardGrid.childCount; ++i) {
			if (cd.Star > i) {
				cardGrid.GetChild (i).gameObject.SetActive (true);
			} else {
				cardGrid.GetChild (i).gameObject.SetActive (false);
			}
		}
		// label_cost is optional, and the cost line is skipped when it is not assigned.
		if (label_cost != null) {
			label_cost.text = string.Format (label_cost.cacheText, cd.Cost);
		}
		cd.Setting (sprite_card, sprite_kuang, sprite_type);
	}
	
	private void SetMonsterCardDisplay ()
	{
		label_atk.gameObject.SetActive (true);
		label_def.gameObject.SetActive (true);
		sprite_type.gameObject.SetActive (true);
		sprite_card.transform.localPosition = new Vector3 (1, -15, 1);
		
	}
	
	private void SetMagicTrapCardDisplay ()
	{
		label_atk.gameObject.SetActive (false);
		label_def.gameObject.SetActive (false);
		sprite_type.gameObject.SetActive (false);
		sprite_card.transform.localPosition = new Vector3 (0, -2, 1);
	}
	
}
