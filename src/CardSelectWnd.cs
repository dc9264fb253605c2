/*
 * Shows a list of cards in a grid window in one of three modes: summon (choose cards against a
 * needed count), plain select, or look-only browsing. Each public entry point sets the mode and
 * calls ShowWnd. ShowWnd resets the selection state, builds one CardSelect per non-null card with
 * a click handler chosen by mode, and then starts DelayShow, which plays the open tween and
 * focuses a card automatically. Clicks change mSelectCards and cardIndexs together, and LateUpdate
 * redraws the count label whenever the selection size changes. OnClickSure or OnClickBack runs the
 * stored callback once and closes the window; OnClickSure also clears wait, which the OpenSelect
 * coroutine loops on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardSelectWnd : Window<CardSelectWnd> {

	public Transform cardGrid;

	public GameObject cardDescription;

	public UILabel label_name;

	public UILabel label_atk;

	public UILabel label_def;

	public UILabel label_cost;

	public UISprite sprite_card;

	public UISprite sprite_kuang;

	public UISprite sprite_type;

	public UILabel label_type;

	public UILabel label_race;

	public UILabel label_effectinfo;

	public UILabel label_useinfo;

	public UIGrid grid;

	public UILabel label_needOblation;

	public UILabel label_selectCount;

    public UISprite sprite_h;

	public UILabel label_area;

	/// <summary>
	/// Receives the chosen Card objects and the list positions recorded for them, both taken from
	/// the list passed to ShowWnd.
	/// </summary>
	public delegate void OnClickSureDelegate(List<Card> cards,List<SmartInt> cardindexs);

	private OnClickSureDelegate onClickSure;

	public delegate void OnClickBackDelegate();

	private OnClickBackDelegate onClickBack;

	private List<Card> mSelectCards = new List<Card>();

	private List<Card> mAllCards;

	/// <summary>
	/// Positions of the selected cards, added and removed in the same steps as mSelectCards.
	/// </summary>
	private List<SmartInt> cardIndexs = new List<SmartInt>();

	/// <summary>
	/// Holds the absolute value of the count given to ShowWnd; when it is zero, OnClickSelect skips
	/// selection entirely.
	/// </summary>
	private SmartInt mNeedCount;

	/// <summary>
	/// Holds the count last written to the label; -1 matches no list size, so LateUpdate redraws on
	/// the next frame.
	/// </summary>
	private SmartInt selectedCount;

	/// <summary>
	/// True when the caller passed a negative count; OnClickSure then refuses to confirm until that
	/// many cards are chosen.
	/// </summary>
	private bool isMustNeedCount;

	private Trigger trigger;

	private UILabel currentLabel;

	/// <summary>
	/// Set by OpenSelect and cleared by OnClickSure; the coroutines loop on it, and OnClickBack
	/// ignores clicks while it is set.
	/// </summary>
	private bool wait;

    /// <summary>
    /// Set only during AIOpenSelect, where cards show face down and the sure and back clicks return
    /// at once.
    /// </summary>
    private bool AiOpen;

	private enum Trigger{
		/// <summary>
		/// 展现选卡，并且观察某一张卡
		/// </summary>
		Summon,
		/// <summary>
		/// 仅仅选择卡片
		/// </summary>
		Select,
		/// <summary>
		/// 仅仅查看卡片
		/// </summary>
		Look = 10,
	}
	
	public override void OnAwkae ()
	{
		base.OnAwkae ();
		mNeedCount = 0;
		selectedCount = -1;
	}
	
	// Use this for initialization
	void Start () {
		
	}

	/// <summary>
	/// Writes the cached format with {0} as the selected count and {1} as the needed count, so
	/// choosing 2 of 3 fills in 2 and 3. It runs only when the size differs from the last value
	/// drawn.
	/// </summary>
	void LateUpdate(){
		if(selectedCount!=mSelectCards.Count&&currentLabel!=null){
			selectedCount = mSelectCards.Count;
			currentLabel.text = string.Format(currentLabel.cacheText,selectedCount,mNeedCount);
		}
	}

    /// <summary>
    /// Holds the card clicked most recently in OnClickSelect; that card is dropped when a new pick
    /// goes past the needed count.
    /// </summary>
    CardSelect lastSelectCard;

	/// <summary>
	/// Summon mode with no coroutine, so the caller does not wait for confirmation.
	/// </summary>
	public void Open(List<Card> cards,int needcount, OnClickSureDelegate sureCallback, OnClickBackDelegate backCallback){

		trigger = Trigger.Summon;
		ShowWnd(cards,needcount,sureCallback,backCallback);
    }
	/// <summary>
	/// Look mode does not set wait itself, so the loop only holds if an earlier OpenSelect left
	/// wait set; after it comes a 0.5 s delay.
	/// </summary>
	public IEnumerator Look(List<Card> cards, OnClickSureDelegate sureCallback, OnClickBackDelegate backCallback){
		trigger = Trigger.Look;
		ShowWnd(cards,0,sureCallback,backCallback);
		while (wait) {
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
	}
	public IEnumerator Look(List<Card> cards){
		yield return StartCoroutine(Look(cards, null, null));
	}
	
	/// <summary>
	/// Sets wait before showing the cards, so the caller resumes only after OnClickSure clears it,
	/// followed by 0.5 s more.
	/// </summary>
	public IEnumerator OpenSelect(List<Card> cards, int needcount, OnClickSureDelegate sureCallback, OnClickBackDelegate backCallback){
		wait = true;
		trigger = Trigger.Select;
		ShowWnd(cards, needcount, sureCallback, backCallback);
		while (wait) {
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
	}

    /// <summary>
    /// Shows the cards face down for 2 s and then closes without invoking either callback.
    /// </summary>
    public IEnumerator AIOpenSelect(List<Card> cards, int needcount, OnClickSureDelegate sureCallback, OnClickBackDelegate backCallback)
    {
        AiOpen = true;
        trigger = Trigger.Select;
        ShowWnd(cards, needcount, sureCallback, backCallback);
        yield return new WaitForSeconds(2);
        Close();
        AiOpen = false;
    }


    /// <summary>
    /// Hides the detail panel and blanks its texts; used when no card is focused or the focused
    /// card is face down.
    /// </summary>
    private void NoneShow() {
		UIHelper.SetActive (cardDescription, false);
		sprite_card.enabled = false;
		label_name.text = string.Empty;
		label_type.text = string.Empty;
		label_effectinfo.text = string.Empty;
		label_useinfo.text = string.Empty;
		label_race.text = string.Empty;
	}
	
	public void ShowWnd (List<Card> cards, int needcount, OnClickSureDelegate sureCallback, OnClickBackDelegate backCallback)
	{
		// A negative count makes the number mandatory: -2 sets isMustNeedCount and makes
		// mNeedCount 2.
		isMustNeedCount = needcount < 0;
		NoneShow ();

		// Summon and Select each enable their own count label and make it currentLabel for
		// LateUpdate; Look enables neither.
		if(trigger==Trigger.Summon){
			label_needOblation.enabled = true;
			label_selectCount.enabled = false;
			currentLabel = label_needOblation;

		}else if(trigger==Trigger.Select){
			label_needOblation.enabled = false;
			label_selectCount.enabled = true;
			currentLabel = label_selectCount;
		}else{
			label_needOblation.enabled = false;
			label_selectCount.enabled = false;
			currentLabel = null;
		}

		// New lists rather than Clear, so any list already handed to an earlier callback is not
		// emptied.
		mSelectCards = new List<Card>();
		cardIndexs = new List<SmartInt>();
		mNeedCount = Mathf.Abs (needcount);
		selectedCount = -1;
		onClickSure = sureCallback;
		onClickBack = backCallback;
		mAllCards = cards;

		CardSelect firstlook = null;
		CardSelect firstselect = null;
		// Null entries are skipped, but cs.index keeps the original position i, so the indices
		// returned match the caller's list.
		for (int i = 0; i < cards.Count; i++) {
			if (cards [i] == null) {
				continue;
			}
			CardSelect cs = Card.Create<CardSelect> (cards [i].cardDto, Target.Self);
			cs.transform.parent = grid.transform;
			cs.transform.localScale = Vector3.one;
			cs.transform.localPosition = Vector3.zero;
			cs.index = i;
			// Four-digit zero-padded names, for example 7 becomes 0007, so name order follows list
			// order.
			cs.name = i.ToString ("D4");
            if (AiOpen)
            {
                cs.Show(false);
            }
            else if (trigger == Trigger.Look)
            {
                cs.Show(true);
			cs.sprite_selecteddi.enabled = false;
			UIHelper.Register (cs.gameObject).onClick = OnClickLook;
        }
        else
        {
                // In select and summon mode a card shows its face only if its target is at least
                // OurCardGroup or it is flagged as shown; hidden cards stay face down.
                cs.Show(cards[i].MyTarget >= Target.OurCardGroup || cards[i].isShow);
			UIHelper.Register (cs.gameObject).onClick = OnClickSelect;
		}
			
			// Look mode focuses the first card built; the other modes auto-select only when the
			// list has exactly one entry and it is non-null.
			if(trigger == Trigger.Look&&firstlook==null) {
				firstlook = cs;
			}
			if(i==0&&trigger != Trigger.Look && cards.Count==1) {
				firstselect = cs;
			}
        }
		// Deferred so the grid is repositioned after the open tween has run for 0.3 s.
		StartCoroutine(DelayShow(firstlook, firstselect));
    }

    IEnumerator DelayShow(CardSelect firstlook, CardSelect firstselect)
    {
        // Reverse plays the tween that opens the window; Close plays Forward to hide it.
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
        yield return new WaitForSeconds(0.3f);
        // Repositions the grid, then springs its scroll panel back to x = 0 while keeping y and z.
        grid.repositionNow = true;
        SpringPanel.Begin(grid.transform.parent.gameObject,
             new Vector3(0, grid.transform.parent.localPosition.y, grid.transform.parent.localPosition.z), 10);
        if (firstlook != null)
        {
            OnClickLook(firstlook.gameObject);
        }
        // The single card is selected automatically only when the user's Guide value is above 9.
        if (firstselect != null && Singleton<UserInfoManager>.instance.userInfo.Guide>9 )
        {
            OnClickSelect(firstselect.gameObject);
        }
    }
    
    /// <summary>
    /// Drops the card list and destroys each grid child after a 0.5 s delay.
    /// </summary>
    void Close()
	{
		mAllCards = null;
		foreach (Transform t in grid.children) {
			Destroy (t.gameObject, 0.5f);
		}
		UIHelper.TweenPlay (gameObject, AnimationOrTween.Direction.Forward);
	}


    void OnClickSure()
    {
        if (AiOpen)
        {
            return;
        }
        // With a mandatory count, confirming is blocked until enough cards are picked: with 2
        // needed and 1 picked, it returns without closing.
        if (isMustNeedCount && (int)mNeedCount > 0 && mSelectCards.Count < mNeedCount)
        {
            return;
        }
        if (onClickSure != null)
        {
            onClickSure(mSelectCards, cardIndexs);
            // Cleared so the callback fires at most once per ShowWnd.
            onClickSure = null;
        }
        
        Close ();
		// Releases an OpenSelect coroutine that is waiting on this flag.
		wait = false;
	}
	
	void OnClickBack ()
	{
        if (AiOpen)
        {
            return;
        }
        if (wait)
        {
            return;
        }
        // Going back without a callback is allowed only in Look mode; otherwise the window stays
        // open.
        if (onClickBack == null && trigger != Trigger.Look ) {
			return;
		}
		if (onClickBack != null) {
			onClickBack ();
			onClickBack = null;
		}
		Close ();
	}
	
	private void ShowCardInfo (CardData cd)
	{
		UIHelper.SetActive (cardDescription, true);

		sprite_card.enabled = true;
		label_name.text = cd.Name;
		label_type.text = cd.GetTypeInfo();
		label_effectinfo.text = cd.GetEffectInfo();
		label_useinfo.text = cd.GetUseInfo();
		label_race.text = cd.GetRaceInfo();
		
		for (int i = 0; i < cardGrid.childCount; i++) {
			// The star children are lit by count: Star 3 activates children 0 to 2 and hides the
			// rest.
			if (cd.Star > i) {
				UIHelper.SetActive (cardGrid.GetChild (i).gameObject, true);
			} else {
				UIHelper.SetActive (cardGrid.GetChild (i).gameObject, false);
			}
		}
		// Card types are compared by order: values up to MonsterCard get the monster layout,
		// values up to MagicCard the magic frame, and anything later the third frame.
		if (cd.Type <= CardType.MonsterCard) {
			SetMonsterCardDisplay();
			// The star row moves left 8 units per star; Star 4 puts it at x = 35 - 32 = 3.
			cardGrid.transform.localPosition = new Vector3(35+cd.Star*-8,119,0);
			sprite_kuang.spriteName = "Monster_kuang";
			label_atk.text = string.Format (label_atk.cacheText, cd.Atk);
			label_def.text = string.Format (label_def.cacheText, cd.Def);
		} else if (cd.Type <= CardType.MagicCard) {
			SetMagicTrapCardDisplay();
			cardGrid.transform.localPosition = new Vector3(-32+cd.Star*-8,119,0);			
			sprite_kuang.spriteName = "magic_kuang";
		} else {
			SetMagicTrapCardDisplay();
			cardGrid.transform.localPosition = new Vector3(-32+cd.Star*-8,119,0);			
			sprite_kuang.spriteName = "xianjing_kuang";
		}

		// label_cost is filled only when it is assigned.
		if (label_cost != null)
			label_cost.text = string.Format (label_cost.cacheText, cd.Cost);
		cd.SettingBig (sprite_card, sprite_kuang, sprite_type);
	}
	
	private void SetMonsterCardDisplay(){
		label_atk.gameObject.SetActive (true);
		label_def.gameObject.SetActive (true);
		sprite_type.gameObject.SetActive (true);
		sprite_card.transform.localPosition = new Vector3 (4, -24, 0);
	}

	private void SetMagicTrapCardDisplay(){
		label_atk.gameObject.SetActive (false);
		label_def.gameObject.SetActive (false);
		sprite_type.gameObject.SetActive (false);
		sprite_card.transform.localPosition = new Vector3 (0, 0, 0);
	}

	/// <summary>
	/// Look mode only updates the detail panel; the selection state is not touched.
	/// </summary>
	private void OnClickLook(GameObject go)
	{
		print ("OnClickLook");
		CardSelect cs = go.GetComponent<CardSelect>();
		if (cs.isShow)
		{
			ShowCardInfo (cs.cardData);
		}
		else
		{
			NoneShow ();
		}
	}

	private void OnClickSelect (GameObject go)
	{
		print ("OnClickSelect");
		CardSelect cs = go.GetComponent<CardSelect> ();
		// A click toggles the card in both lists, matching it in mAllCards by cardDto.s. sprite_h
		// turns green once the count is reached and red when it falls below.
		if (mNeedCount > 0)
		{
			if (cs.IsSelected ()) {
				Card card = mAllCards.Find (obj => obj.cardDto.s == cs.cardDto.s);
				mSelectCards.Remove (card);
				cardIndexs.Remove (cs.index);
				if(mSelectCards.Count<mNeedCount){
					sprite_h.color = new Color(1f,0,0);
				}
			} else {
				Card card = mAllCards.Find (obj => obj.cardDto.s == cs.cardDto.s);
				mSelectCards.Add (card);
				cardIndexs.Add (cs.index);
				if(mSelectCards.Count>=mNeedCount){
					sprite_h.color = new Color(0,1f,0);
				}
			}
			cs.OnSelected ();
			// A pick past the needed count unselects the previous pick: with 1 needed, choosing A
			// and then B leaves only B.
			if (mSelectCards.Count > mNeedCount && lastSelectCard.IsSelected ()) {
				lastSelectCard.OnSelected ();
				Card card = mAllCards.Find (obj => obj.cardDto.s == lastSelectCard.cardDto.s);
				mSelectCards.Remove (card);
				cardIndexs.Remove (lastSelectCard.index);
			}
			lastSelectCard = cs;
		}
		// The detail panel shows the clicked card's data only if the card is face up.
		if (cs.isShow)
		{
			ShowCardInfo (cs.cardData);
		}
		else
		{
			NoneShow ();
		}
	}
	
	
}
