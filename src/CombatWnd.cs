/*
 * Runs one card battle on screen, either as a local match against an AI or as a PVP match kept in
 * step with a peer over a socket channel. Start begins a local battle at once, or joins the PVP
 * channel and waits for the peer's Begin message. NextRound then flips Self, draws, and hands the
 * turn to AIControl or to the player's buttons; ICombatBegin resolves attacks and then calls
 * RoundOver or OnNextRound. Most game actions have an On* coroutine that checks the opponent's
 * traps, sends an ActionRunDto to the peer, records it with CombatManager and runs a *Do step, and
 * the peer's *Parse method replays only that *Do step. Card effects are lists of SmartInt codes:
 * MagicController picks their targets and MagicExecute applies them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Window&lt;CombatWnd&gt; provides the static instance that OnCardAttack uses to reach the hand
/// controllers and the Self flag.
/// </summary>
public class CombatWnd : Window<CombatWnd>
{
    /// <summary>
    /// Result of GetCardsByTarget. cards1 holds the cards of a single area, or the effect owner's
    /// half of a DoubleCard* area; cards2 holds the other player's half and stays empty for single
    /// areas.
    /// </summary>
    private class CardsByTargetClass
    {
        public List<Card> cards1 { get; set; }

        public List<Card> cards2 { get; set; }
    }

    /// <summary>
    /// Exactly one of go_our and go_other is active during a turn; NextRound and OnNextRound set
    /// both from Self.
    /// </summary>
    public GameObject go_other;
    public GameObject go_our;

    public AutoEffectShow autoEffectShowMagic;
    public AutoEffectShow autoEffectShowTrap;

    /// <summary>
    /// Message id used both when PvpJoinChannel registers OnGetPvpCombatMessage and when
    /// PvpLeaveChannel removes it, so both calls must see the same value.
    /// </summary>
    public Client.ESystemRequest requestType = Client.ESystemRequest.GetPvpCombat;

    public string choupaihuanjie;
    public string zhaohuanhuanjie;
    public string mofahuanjie;
    public string zhandouhuanjie;
    public string kaishizhandou;

    public HandController selfHandController;
    public HandController otherHandController;

    public CardRemovalPoint cardRemovalPoint;

    public UILabel label_round;
    public GameObject button_autoCombat;
    public GameObject button_beginCombat;
    public GameObject go_autocombat_tips;

    public Transform tips;

    /// <summary>
    /// True while it is this client's own turn. NextRound and OnNextRound flip it each turn, and
    /// CheckTrap uses its opposite to decide whose traps can answer an action.
    /// </summary>
    public bool Self = false;

    /// <summary>
    /// When true, IntoSummonLink returns at once; NextRound and OnNextRound clear it at the start
    /// of each turn.
    /// </summary>
    public bool Summoned = false;

    /// <summary>
    /// Busy flags. Each is set while the matching step runs, and CheckAuto, OnClickCombatBegin and
    /// the PVP timer in Update hold back until they are clear.
    /// </summary>
    public bool CombatIng = false;
    bool SummonIng = false;
    bool MagicIng = false;
    bool DrawCardIng = false;

    /// <summary>
    /// Auto lets AIControl play this client's turns. InAuto stops CheckAuto from starting a second
    /// IntoAuto, and mCombatOver, set by CombatOver, stops automatic turns once the battle has
    /// ended.
    /// </summary>
    public bool Auto = false;
    bool InAuto;
    bool mCombatOver;

    /// <summary>
    /// Turn counter. It starts at 0 and each NextRound or OnNextRound adds one, so the first turn
    /// is round 1; timed effects compute their end round from it.
    /// </summary>
    public SmartInt Round;

    public UILabel label_time;
    /// <summary>
    /// Seconds left in the current PVP turn. NextRound and OnNextRound set it to 30, and Update
    /// counts it down only while roundtimeBegin is true.
    /// </summary>
    float roundtime;
    bool roundtimeBegin = false;

    /// <summary>
    /// Set the first time this client's draw pile is found empty, so the tip window for that case
    /// opens only once per battle.
    /// </summary>
    bool firstNoCard = false;

    /// <summary>
    /// The cards of the latest attack, set by OnCardAttackDo. GetCardsByTarget offers them for
    /// LookOurCard and LookEnemyCard, and OnUseMagic and OnUseTrap clear them when they finish.
    /// </summary>
    Card attackCard;
    Card defCard;

    /// <summary>
    /// Toss results inside one effect. While DiceValue is above zero, MagicController multiplies
    /// target counts by it and MagicExecute multiplies amounts by it. A CoinValue of 1 or 2
    /// restricts a card to its rs list or its rs2 list.
    /// </summary>
    SmartInt DiceValue = 0;
    SmartInt CoinValue = 0;

    /// <summary>
    /// Cards that a cemetery effect in MagicExecute is about to move. CheckTrap skips traps found
    /// in this list, and MagicExecute empties it once the moves are done.
    /// </summary>
    List<Card> IntoCemeteryCards = new List<Card>();

    /// <summary>
    /// Clears both toss results so that one card's dice or coin does not carry over into the next
    /// card's effect. OnUseMagic calls it at its start and end, and OnUseTrap calls it at its end.
    /// </summary>
    void ResetValue()
    {
        DiceValue = 0;
        CoinValue = 0;
    }

    public void UpdateAttackHandPosition()
    {
        selfHandController.UpdateHandPosition();
    }

    public void UpdateVictimHandPosition()
    {
        otherHandController.UpdateHandPosition();
    }

    public int GetAttackCombatCardCount()
    {
        return selfHandController.GetCombatCardCount();
    }

    /// <summary>
    /// Maps a side flag to its controller: true gives this client's controller and false gives the
    /// opponent's. GetControllerBySelf below does the same mapping.
    /// </summary>
    HandController GetController(bool our)
    {
        return our ? selfHandController : otherHandController;
    }

    HandController GetControllerBySelf(bool self)
    {
        return self ? selfHandController : otherHandController;
    }

    /// <summary>
    /// Chooses a side from a Target code. Codes at or above Global.SelfPlayer belong to this
    /// client, the same rule that GetOurByTarget applies.
    /// </summary>
    HandController GetControllerByTarget(SmartInt target)
    {
        return target >= Global.SelfPlayer ? selfHandController : otherHandController;
    }

    /// <summary>
    /// The controller of the side whose turn it is.
    /// </summary>
    public HandController CurController
    {
        get
        {
            return Self ? selfHandController : otherHandController;
        }
    }

    /// <summary>
    /// In PVP the answer comes from the stored combat's Self flag, taken as is for our and negated
    /// for the other side. In other modes it is true when our matches the current turn flag.
    /// </summary>
    bool GetSelf(bool our)
    {
        if (CombatManager.instance.combatType == CombatType.PVP)
        {
            if (our)
            {
                return CombatManager.instance.current.Self;
            }
            else
            {
                return !CombatManager.instance.current.Self;
            }

        }
        return our == Self;
    }

    /// <summary>
    /// Removes the summon highlight from every monster card (Type up to Global.CardMonsterType) in
    /// this client's hand. On the opponent's turn it does nothing.
    /// </summary>
    public void CannelSummonEffect()
    {
        if (Self)
        {
            foreach (var item in selfHandController.CardHandList)
            {
                if (item.cardData.Type <= Global.CardMonsterType)
                {
                    item.CanSummonEffect(false);
                }
            }
        }
    }

    /// <summary>
    /// Plays the battle music, resets the round and puts both action buttons in their hidden state
    /// before the battle starts.
    /// </summary>
    IEnumerator Start()
    {
        if (RankWnd.isRankIntoCombat)
        {
            SoundManager.Singleton.PlaySound("jingjizhandou");
        }
        else
        {
            SoundManager.Singleton.PlaySound("combat1", "combat2", "combat3");
        }

        Round = 0;
        // Set to the opposite of the stored value because NextRound flips Self before the first
        // turn, so round 1 goes to the side held in CombatManager.instance.current.Self.
        Self = !CombatManager.instance.current.Self;

        ButtonTween(button_beginCombat, false);
        ButtonTween(button_autoCombat, false);

        label_round.text = Round.ToString();

        // PVP shows the turn timer and waits behind the loading window for the peer's Begin
        // message, which ParseAction turns into CombatBegin. Other modes start CombatBegin
        // straight away.
        if (CombatManager.instance.combatType == CombatType.PVP)
        {
            label_time.enabled = true;
            label_time.text = string.Format(label_time.cacheText, (int)roundtime);
            Window<DataLoadingWnd>.instance.Show();
            PvpJoinChannel();
        }
        else
        {
            label_time.enabled = false;
            StartCoroutine(CombatBegin());
        }


        if (Window<OnlyClickTipsWnd>.instance != null)
        {
            Window<OnlyClickTipsWnd>.instance.Check();
        }

        yield break;
    }

    /// <summary>
    /// Counts down the PVP turn timer. When it reaches zero and no magic or summon is running, it
    /// triggers begin-combat on this client's own turn and stops the timer, so the turn moves on
    /// without input. On the opponent's turn it only stops the timer.
    /// </summary>
    void Update()
    {
        if (CombatManager.instance.combatType == CombatType.PVP && roundtimeBegin)
        {
            if (roundtime > 0)
            {
                roundtime -= Time.deltaTime;
                label_time.text = string.Format(label_time.cacheText, (int)roundtime);
            }
            else
            {
                if (!MagicIng && !SummonIng)
                {
                    if (Self)
                        button_beginCombat.transform.parent.SendMessage("OnClick");
                    roundtimeBegin = false;
                }
            }

        }
    }

    /// <summary>
    /// Also removes the PVP message handler, so no further peer messages reach a window that is
    /// being destroyed.
    /// </summary>
    public override void vOnDestroy()
    {
        base.vOnDestroy();
        PvpLeaveChannel();
    }

    /// <summary>
    /// The handler is registered before the ready request is sent, so a reply that follows at once
    /// is not missed.
    /// </summary>
    void PvpJoinChannel()
    {
        Window<MainMonoBehavior>.instance.WSClient.RegisterHandler((int)requestType, OnGetPvpCombatMessage);
        Client.ExecuteEx(new PvpCombatReadyRequest(), null);
    }

    void PvpLeaveChannel()
    {
        if (Window<MainMonoBehavior>.instance != null)
        {
            Window<MainMonoBehavior>.instance.WSClient.UnRegisterHandler((int)requestType, OnGetPvpCombatMessage);
        }
    }

    /// <summary>
    /// Entry point for every message from the peer. Messages that arrive outside PVP are dropped;
    /// an error opens a message box and stops there; otherwise the body is parsed as an
    /// ActionRunDto and dispatched by ParseAction.
    /// </summary>
    private void OnGetPvpCombatMessage(string err, Response response)
    {
        if (CombatManager.instance.combatType != CombatType.PVP)
            return;
        if (!string.IsNullOrEmpty(response.error))
        {
            Window<SystemInfoWnd>.instance.Open(response.error);
            return;
        }
        Debug.Log("OnGetPvpCombatMessage : " + response.data);
        ActionRunDto result = response != null ? response.Parse<ActionRunDto>() : null;
        if (result != null)
            ParseAction(result);
    }

    /// <summary>
    /// Sends an action to the peer in PVP and does nothing in other modes, which lets every On*
    /// coroutine call it without checking the mode first.
    /// </summary>
    public void OnPvpCombatSend(ActionRunDto dto)
    {
        if (CombatManager.instance.combatType == CombatType.PVP)
            Client.ExecuteEx(new PvpCombatSendRequest(dto), null);
    }

    /// <summary>
    /// Sets up both players from the stored attacker and defender data, draws their opening hands
    /// one after the other, and then starts round 1.
    /// </summary>
    IEnumerator CombatBegin()
    {
        Window<DataLoadingWnd>.instance.Hide();

        ShowCombatTips();

        selfHandController.InitPlayerData(CombatManager.instance.current.AttackerDto);
        otherHandController.InitPlayerData(CombatManager.instance.current.DefenderDto);

        yield return StartCoroutine(selfHandController.IDrawCards(CombatManager.instance.current.AttackerDto.InitHands));
        yield return StartCoroutine(otherHandController.IDrawCards(CombatManager.instance.current.DefenderDto.InitHands));

        // Auto combat is offered only when the user's EMasonry is above zero; OnClickAuto checks
        // the same value again before turning Auto on.
        if (UserInfoManager.instance.userInfo.EMasonry > 0)
        {
            go_autocombat_tips.transform.parent.collider.enabled = false;
            ButtonTween(button_autoCombat, true);
        }

        // Started rather than awaited, so CombatBegin finishes while the first round runs in its
        // own coroutine.
        StartCoroutine(NextRound(null));
    }

    /// <summary>
    /// Starts a turn: flips Self, clears the per-turn flags and the last attack pair, lets every
    /// combat card and both players update their buffers, then draws. cards is the draw list from
    /// the round result; CombatBegin passes null for the first round.
    /// </summary>
    IEnumerator NextRound(List<SmartInt> cards)
    {
        Round++;

        Self = !Self;

        Summoned = false;
        CombatIng = false;

        attackCard = null;
        defCard = null;
        Debug.Log("Current Self : " + Self);
        label_round.text = Round.ToString();

        //控制工具栏的设置是谁
        go_our.SetActive(Self);
        go_other.SetActive(!Self);

        // CardCambats can hold empty slots, so each entry is checked for null before CheckBuffer
        // runs on it.
        foreach (var item in selfHandController.CardCambats)
        {
            if (item != null)
            {
                item.CheckBuffer();
            }
        }
        foreach (var item in otherHandController.CardCambats)
        {
            if (item != null)
            {
                item.CheckBuffer();
            }
        }

        selfHandController.CheckBuffer();
        otherHandController.CheckBuffer();

        CombatManager.instance.currentCardCombat = null;

        // Drawing completes before control is handed out, so AI summons and player clicks both see
        // the new hand.
        yield return StartCoroutine(IntoDrawLink(cards));

        // In local play the opponent and an Auto player run the AI at once; a player on a manual
        // turn gets the begin-combat button instead.
        if (CombatManager.instance.combatType == CombatType.NORMAL)
        {
            if (!Self || Auto)
            {
                yield return StartCoroutine(AIControl());
            }
            else
            {
                ButtonTween(button_beginCombat, true);
            }
        }
        else if (CombatManager.instance.combatType == CombatType.PVP)
        {
            // In PVP the 30-second timer runs on both sides. The AI runs here only for this client
            // in Auto, because the opponent's moves arrive as messages.
            roundtimeBegin = true;
            roundtime = 30;
            if (!Self || Auto)
            {
            }
            else
            {
                ButtonTween(button_beginCombat, true);
            }

            if (Self && Auto)
            {
                yield return StartCoroutine(AIControl());
            }
        }

        if (UserInfoManager.instance.userInfo.Guide == 1 && UserInfoManager.instance.Guide_Index == 17)
        {
            Window<OnlyClickTipsWnd>.instance.IntoGuid();
        }
        if (UserInfoManager.instance.userInfo.Guide == 5 && UserInfoManager.instance.Guide_Index == 7)
        {
            Window<OnlyClickTipsWnd>.instance.IntoGuid();
        }
    }

    /// <summary>
    /// An AI turn in a fixed order: summon, set traps, use magic, choose attack or defence states,
    /// then attack. ICombatBegin at the end goes on to the round check or the turn hand-over, so
    /// the whole turn runs without input.
    /// </summary>
    IEnumerator AIControl()
    {
        yield return StartCoroutine(IntoSummonLink());
        yield return StartCoroutine(IntoTrapLink());
        yield return StartCoroutine(IntoMagicLink());
        yield return StartCoroutine(IntoCombatStateChangeLink());
        yield return StartCoroutine(IntoCombatLink());
    }

    /// <summary>
    /// Starts an automatic turn only when the battle is still running, it is this client's turn,
    /// Auto is on, no automatic turn has already been started, and no draw, summon, magic or combat
    /// step is in progress. Those steps call it when they finish so that the turn can resume.
    /// </summary>
    void CheckAuto()
    {
        if (mCombatOver || !Self || !Auto || InAuto || DrawCardIng || SummonIng || MagicIng || CombatIng)
        {
            return;
        }
        StartCoroutine(IntoAuto());
    }

    /// <summary>
    /// Marks the automatic turn as started, then launches AIControl without waiting for it.
    /// </summary>
    IEnumerator IntoAuto()
    {
        InAuto = true;
        StartCoroutine(AIControl());
        yield break;
    }

    /// <summary>
    /// Outside PVP, a player at zero life or less stops every coroutine of this window, including
    /// the caller, and hands over to RoundOver. A PVP battle does not end here.
    /// </summary>
    void CheckLife()
    {
        if (CombatManager.instance.combatType != CombatType.PVP)
        {
            if (selfHandController.GetLife() <= 0 || otherHandController.GetLife() <= 0)
            {
                StopAllCoroutines();
                StartCoroutine(RoundOver());
            }
        }

    }

    /// <summary>
    /// Local mode only. It sends the round's recorded actions to the server for checking; a reply
    /// with a reward ends the battle, otherwise the returned cards become the next draw. On an
    /// error a message box opens, and closing it resets the combat data and reloads the battle.
    /// </summary>
    IEnumerator RoundOver()
    {
        Debug.Log("RoundOver");
        if (CombatManager.instance.combatType == CombatType.NORMAL)
        {
            Client.ExecuteEx(new CombatCheckRequest(CombatManager.instance.GetCurrentRoundActionRunDto()), (err, response) =>
            {
                if (string.IsNullOrEmpty(response.error))
                {
                    CombatManager.instance.AddRound();
                    Debug.Log(response.data);

                    ResultDto result = response.Parse<ResultDto>();
                    if (result.reward != null)
                    {
                        StartCoroutine(CombatOver(result.reward));
                    }
                    else
                    {
                        Debug.Log("========================type 1 2=====================");
                        StartCoroutine(NextRound(result.cards));
                    }
                }
                else
                {
                    Debug.Log("========================type 2====================");
                    Window<SystemInfoWnd>.instance.Open(response.error, () =>
                        {
                            CombatManager.instance.Reset();
                            Global.OnLoadCombat();
                        });
                }
            });
        }
        yield break;
    }

    IEnumerator IntoDrawLink(List<SmartInt> cards)
    {
        if (UserInfoManager.instance.userInfo.Guide == 5 && UserInfoManager.instance.Guide_Index == 4)
        {
            Window<OnlyClickTipsWnd>.instance.IntoGuid();
        }

        DrawCardIng = true;

        Debug.Log("IntoDrawLink");

        if (Self)
        {
            ShowDrawCardTips();
        }

        // Rounds 1 and 2 draw nothing, because CombatBegin has already dealt the opening hands.
        if (Round > 2)
        {
            // An empty draw costs the player on turn 500 life. CheckLife then ends a local battle
            // if that loss was fatal.
            if (cards == null || cards.Count <= 0)
            {
                yield return StartCoroutine(OnChangeLife(null, -500, Self));
            }

            CheckLife();
            yield return StartCoroutine(OnDrawCardDo(Self, cards));

            if (Self)
            {
                if (!firstNoCard && selfHandController.cardGroupPoint.Cards.Count <= 0)
                {
                    firstNoCard = true;
                    yield return StartCoroutine(Window<CombatTipsWnd>.instance.Open(0));
                }

                if (UserInfoManager.instance.userInfo.Guide == 5)
                {
                    if (UserInfoManager.instance.Guide_Index == 7 || UserInfoManager.instance.Guide_Index == 7)
                    {
                        Window<OnlyClickTipsWnd>.instance.IntoGuid();
                    }
                }

                // Monster cards whose CheckSummon result for the current number of combat cards is
                // 0 or more get the summon highlight; all others lose it.
                int combatCardCount = selfHandController.GetCombatCardCount();

                foreach (var item in selfHandController.CardHandList)
                {
                    if (item.cardData.Type <= Global.CardMonsterType)
                    {
                        if (item.cardData.CheckSummon(combatCardCount) >= 0)
                        {
                            item.CanSummonEffect(true);
                        }
                        else
                        {
                            item.CanSummonEffect(false);
                        }
                    }
                }


            }
        }

        // The flag is cleared before CheckAuto, because CheckAuto refuses to start while a draw is
        // in progress.
        DrawCardIng = false;
        CheckAuto();
    }

    /// <summary>
    /// In PVP the message lists the action, the side, then each drawn card value, which is the
    /// layout OnDrawCardParse reads.
    /// </summary>
    IEnumerator OnDrawCardDo(bool our, List<SmartInt> cards)
    {
        if (CombatManager.instance.combatType == CombatType.PVP)
        {
            ActionRunDto run = new ActionRunDto();
            run.vs.Add((int)Global.Action_DrawCards);
            run.vs.Add(our ? Global.Action_Our : Global.Action_Enemy);
            if (cards != null)
            {
                foreach (SmartInt card in cards)
                {
                    run.vs.Add(card);
                }
            }
            OnPvpCombatSend(run);
        }

        yield return StartCoroutine(GetController(our).IDrawCards(cards));
    }

    /// <summary>
    /// Reads the side from vs[1] and the cards from vs[2] onward. Example: vs = [DrawCards,
    /// Action_Enemy, 7, 9] gives our = true and cards [7, 9]. A message of only two values draws
    /// nothing.
    /// </summary>
    void OnDrawCardParse(List<SmartInt> vs)
    {
        if (vs.Count > 2)
        {
            bool our = GetPvpParseOur(vs[1]);
            List<SmartInt> cards = new List<SmartInt>();
            int total = vs.Count - 2;
            for (int i = 0; i < total; i++)
            {
                cards.Add(vs[2 + i]);
            }
            StartCoroutine(GetController(our).IDrawCards(cards));
        }
    }

    /// <summary>
    /// AI summon for the opponent or an Auto player. The hand is sorted by Atk, highest first, so
    /// each Find takes the strongest card of a tier. Tiers are tried from high to low: Star 9 or
    /// more needs 3 offerings, 7–8 needs 2, 5–6 needs 1, and 4 or less needs none. A tier is
    /// skipped when there are too few offerings for it.
    /// </summary>
    IEnumerator IntoSummonLink()//召唤
    {
        if (Summoned)
            yield break;

        if (!Self || Auto)
        {
            HandController currentController = GetController(Self);

            if (currentController.ExistsBuffer((int)ActionID.WuFaShiYong, (int)CantUseType.Summon))
            {
                yield break;
            }

            List<CardHand> hands = currentController.CardHandList;

            hands.Sort((CardHand x, CardHand y) => y.cardData.Atk.CompareTo(x.cardData.Atk));

            if ((hands != null && hands.Count > 0) && currentController.GetNoneCambatCard() >= 0)
            {
                HandController defController = GetController(!Self);
                int defCombatCardCount = defController.GetCombatCardCount();

                List<Card> allCardCombat = currentController.GetAllCardCombat();
                List<Card> oblations = new List<Card>();

                int needOblationCount = 3;
                CardHand cardhand = null;
                if (cardhand == null)
                {
                    cardhand = hands.Find((obj) => { return obj.cardData.Star >= 9 && obj.cardData.Type <= Global.CardMonsterType; });
                    if (cardhand != null)
                    {
                        // Offerings are the side's combat cards with fewer stars than the chosen
                        // card.
                        oblations = allCardCombat.FindAll((obj) => { return obj.cardData.Star < cardhand.cardData.Star; });
                        if (oblations.Count < 3)
                        {
                            cardhand = null;
                        }
                        else
                        {
                            needOblationCount = 3;
                        }
                    }
                }
                if (cardhand == null)
                {
                    cardhand = hands.Find((obj) => { return obj.cardData.Star >= 7 && obj.cardData.Star <= 8 && obj.cardData.Type <= Global.CardMonsterType; });
                    if (cardhand != null)
                    {
                        oblations = allCardCombat.FindAll((obj) => { return obj.cardData.Star < cardhand.cardData.Star; });
                        if (oblations.Count < 2)
                        {
                            cardhand = null;
                        }
                        else
                        {
                            needOblationCount = 2;
                        }
                    }
                }

                if (cardhand == null)
                {
                    cardhand = hands.Find((obj) => { return obj.cardData.Star >= 5 && obj.cardData.Star <= 6 && obj.cardData.Type <= Global.CardMonsterType; });
                    if (cardhand != null)
                    {
                        oblations = allCardCombat.FindAll((obj) => { return obj.cardData.Star < cardhand.cardData.Star; });
                        if (oblations.Count < 1)
                        {
                            cardhand = null;
                        }
                        else
                        {
                            needOblationCount = 1;
                        }
                    }
                }

                if (cardhand == null)
                {
                    cardhand = hands.Find((obj) => { return obj.cardData.Star <= 4 && obj.cardData.Type <= Global.CardMonsterType; });
                    if (cardhand != null)
                    {
                        needOblationCount = 0;
                    }
                }

                if (cardhand != null)
                {
                    if (needOblationCount > 0)
                    {
                        // Keeps the lowest-star offerings. Example: a 7-star card with combat
                        // cards of 2, 5 and 3 stars sorts them to 2, 3, 5 and keeps the 2 and the
                        // 3.
                        oblations.Sort((Card x, Card y) => x.cardData.Star.CompareTo(y.cardData.Star));
                        oblations.RemoveRange(needOblationCount, oblations.Count - needOblationCount);
                    }
                    else
                    {
                        oblations = null;
                    }

                    // The card is summoned in attack state when its Atk is above its Def or the
                    // opponent has no combat cards, and in defence otherwise. One guide step
                    // forces defence.
                    bool combatstate = (cardhand.cardData.Def < cardhand.cardData.Atk) || !(defCombatCardCount > 0);

                    if (UserInfoManager.instance.userInfo.Guide == 1 && UserInfoManager.instance.Guide_Index == 8)
                    {
                        combatstate = false;
                    }

                    yield return StartCoroutine(OnSummom(cardhand, cardhand.GetOur(), combatstate, oblations));
                }
            }
        }
    }

    /// <summary>
    /// Sets every trap card in the hand unless the side has a WuFaShiYong buffer with
    /// CantUseType.Trap. It loops over a copy, so changes to CardHandList while traps are set do
    /// not disturb the loop.
    /// </summary>
    IEnumerator IntoTrapLink()
    {
        if (!Self || Auto)
        {
            HandController currentController = GetController(Self);

            if (currentController.ExistsBuffer((int)ActionID.WuFaShiYong, (int)CantUseType.Trap))
            {
                yield break;
            }

            List<CardHand> cards = new List<CardHand>(currentController.CardHandList);

            foreach (var item in cards)
            {
                if (item.cardData.Type == Global.CardTrapType)
                {
                    yield return StartCoroutine(OnIntoTrap(item, Self));
                }
            }
        }
    }

    /// <summary>
    /// Keeps using magic cards until none qualifies. Each pass rebuilds the hand copy and takes the
    /// last magic card whose vs, rs and rs2 all pass CheckMagicCanUse.
    /// </summary>
    IEnumerator IntoMagicLink()
    {//使用魔法
        if (!Self || Auto)
        {
            Debug.Log("current controll : " + Self);

            HandController currentController = GetController(Self);

            if (currentController.ExistsBuffer((int)ActionID.WuFaShiYong, (int)CantUseType.Magic))
            {
                yield break;
            }

            bool keepLooking = true;
            while (keepLooking)
            {
                CardHand magiccard = null;
                List<CardHand> cards = new List<CardHand>(currentController.CardHandList);
                foreach (CardHand item in cards)
                {
                    if (item.cardData.Type == Global.CardMagicType && CheckMagicCanUse(item, item.cardData.vs) && CheckMagicCanUse(item, item.cardData.rs) && CheckMagicCanUse(item, item.cardData.rs2))
                    {
                        magiccard = item;
                    }
                }
                if (magiccard != null && magiccard.gameObject != null)
                {
                    yield return StartCoroutine(OnUseMagic(magiccard));
                }
                else
                {
                    keepLooking = false;
                }
            }
        }
    }

    /// <summary>
    /// AI choice of attack or defence for each combat card. Both sides are sorted by Atk, highest
    /// first. An attacker goes into attack state when it finds a remaining defender that it
    /// out-hits or one that is face down, and that defender leaves the pool; otherwise it defends.
    /// Example: attackers 1800 and 1200 against defenders 1500 and 1000: 1800 takes 1500, 1200
    /// takes 1000, and both attack.
    /// </summary>
    IEnumerator IntoCombatStateChangeLink()
    {
        if (!Self || Auto)
        {
            HandController atkController = Self ? selfHandController : otherHandController;
            HandController defController = Self ? otherHandController : selfHandController;
            int atkCombatCardCount = atkController.GetCombatCardCount();

            if (atkCombatCardCount > 0)
            {
                int defCombatCardCount = defController.GetCombatCardCount();
                List<CardCombat> atkCCList = atkController.AllCardCombat;

                if (defCombatCardCount > 0)
                {
                    atkCCList.Sort((CardCombat x, CardCombat y) => ((int)y.Atk).CompareTo((int)x.Atk));
                    List<CardCombat> defCCList = defController.AllCardCombat;
                    defCCList.Sort((CardCombat x, CardCombat y) => ((int)y.Atk).CompareTo((int)x.Atk));

                    foreach (CardCombat atkcc in atkCCList)
                    {
                        // The card just summoned (currentCardCombat) and cards under JinGu or
                        // HunLuan keep their current state.
                        if (atkcc == CombatManager.instance.currentCardCombat || atkcc.IsJinGu || atkcc.IsHunLuan)
                            continue;

                        if (defCCList == null || defCCList.Count <= 0)
                        {
                            yield return StartCoroutine(OnChangeCardState(atkcc, true));
                        }
                        else
                        {
                            CardCombat pairedDefender = null;
                            foreach (CardCombat defcc in defCCList)
                            {
                                if ((int)atkcc.Atk > (int)defcc.Atk || !defcc.isShow)
                                {
                                    pairedDefender = defcc;
                                    break;
                                }
                            }

                            if (pairedDefender != null)
                            {
                                defCCList.Remove(pairedDefender);
                                yield return StartCoroutine(OnChangeCardState(atkcc, true));
                            }
                            else
                            {
                                yield return StartCoroutine(OnChangeCardState(atkcc, false));
                            }
                        }
                    }
                }
                else
                {
                    // With no enemy combat cards, every card except the one just summoned is set
                    // to attack.
                    foreach (CardCombat cc in atkCCList)
                    {
                        if (cc != CombatManager.instance.currentCardCombat)
                        {
                            yield return StartCoroutine(OnChangeCardState(cc, true));
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Chooses the attacking and defending controllers from Self and runs the attack step.
    /// </summary>
    IEnumerator IntoCombatLink()
    {
        HandController atkHandController;
        HandController defHandController;

        if (Self)
        {
            ShowCombatTips();
            atkHandController = selfHandController;
            defHandController = otherHandController;
        }
        else
        {
            atkHandController = otherHandController;
            defHandController = selfHandController;
        }

        yield return StartCoroutine(ICombatBegin(atkHandController, defHandController));
    }

    /// <summary>
    /// Every combat card of the attacking side that is in attack state and not under JinGu gets one
    /// attack; nothing attacks in round 1. Afterwards local mode checks the round with RoundOver
    /// and PVP hands the turn over with OnNextRound.
    /// </summary>
    IEnumerator ICombatBegin(HandController atkHandController, HandController defHandController)
    {
        yield return new WaitForSeconds(0.5f);

        int atkCombatCardCount = atkHandController.GetCombatCardCount();

        if ((int)Round > 1 && atkCombatCardCount > 0)
        {
            CardCombat[] atkCCS = atkHandController.CardCambats;

            foreach (CardCombat atkCC in atkCCS)
            {
                if (atkCC == null || !atkCC.CombatState || atkCC.IsJinGu)
                {
                    continue;
                }

                CardCombat target = null;
                SmartInt damage = 0;
                // A card under HunLuan picks its target at random and can hit its own side.
                if (atkCC.IsHunLuan)
                {
                    int atkCount = atkHandController.GetCombatCardCount();
                    int defCount = defHandController.GetCombatCardCount();

                    // The candidates are the card's allies plus every enemy combat card. Example:
                    // 3 own and 2 enemy combat cards give 2 + 2 = 4 candidates, each equally
                    // likely.
                    if (atkCount > 1 && defCount > 0)
                    {
                        int index = 0;
                        int max = atkCount + defCount - 1;
                        CardCombat[] candidates = new CardCombat[max];

                        foreach (var item in atkHandController.AllCardCombat)
                        {
                            if (item != atkCC)
                            {
                                candidates[index] = item;
                                index++;
                            }
                        }
                        foreach (var item in defHandController.AllCardCombat)
                        {
                            candidates[index] = item;
                            index++;
                        }
                        if (candidates != null && candidates.Length > 0)
                        {
                            int rand = UnityEngine.Random.Range(0, candidates.Length);
                            target = candidates[rand];
                        }
                    }
                    else if (atkCount <= 1 && defCount > 0)
                    {
                        // The card is alone and enemies are present. On a roll of 0.5 or more it
                        // strikes a player directly, and passing !GetOur() makes OnCardAttack
                        // charge the loss to the card's own side. Otherwise it hits a random enemy
                        // card.
                        float roll = UnityEngine.Random.value;
                        if (roll >= 0.5f)
                        {
                            yield return StartCoroutine(OnCardAttack(atkCC, null, !atkCC.GetOur()));
                            continue;
                        }

                        int index = 0;
                        int max = defCount;
                        CardCombat[] candidates = new CardCombat[max];

                        foreach (var item in defHandController.AllCardCombat)
                        {
                            if (item != atkCC)
                            {
                                candidates[index] = item;
                                index++;
                            }
                        }
                        if (candidates != null && candidates.Length > 0)
                        {
                            int rand = UnityEngine.Random.Range(0, max);
                            target = candidates[rand];
                        }
                    }
                    else if (atkCount > 1 && defCount <= 0)
                    {
                        // The card has allies but there are no enemies. On a roll of 0.5 or more
                        // it attacks directly with GetOur(), which OnCardAttack charges to the
                        // opponent. Otherwise it hits a random ally.
                        float roll = UnityEngine.Random.value;
                        if (roll >= 0.5f)
                        {
                            yield return StartCoroutine(OnCardAttack(atkCC, null, atkCC.GetOur()));
                            continue;
                        }

                        int index = 0;
                        int max = atkCount - 1;
                        CardCombat[] candidates = new CardCombat[max];

                        foreach (var item in atkHandController.AllCardCombat)
                        {
                            if (item != atkCC)
                            {
                                candidates[index] = item;
                                index++;
                            }
                        }
                        if (candidates != null && candidates.Length > 0)
                        {
                            int rand = UnityEngine.Random.Range(0, max);
                            target = candidates[rand];
                        }
                    }
                    else
                    {
                        // The card has no allies and there are no enemies: a coin flip decides
                        // which of the two players takes the direct attack.
                        float roll = UnityEngine.Random.value;
                        if (roll >= 0.5f)
                        {
                            yield return StartCoroutine(OnCardAttack(atkCC, null, atkCC.GetOur()));
                        }
                        else
                        {
                            yield return StartCoroutine(OnCardAttack(atkCC, null, !atkCC.GetOur()));
                        }
                        continue;
                    }

                    if (target != null)
                    {
                        if (target.isShow && target.CombatState)
                        {
                            damage = atkCC.Atk - target.Atk;
                        }
                    }
                }
                else
                {
                    // With no enemy combat cards the attack goes straight at the opposing player.
                    if (defHandController.GetCombatCardCount() <= 0)
                    {
                        Debug.Log(atkCC.Atk);
                        yield return StartCoroutine(OnCardAttack(atkCC, null, Self));
                        continue;
                    }

                    CardCombat[] defCCS = defHandController.CardCambats;

                    // First choice: the face-up enemy card in attack state that this card beats by
                    // the smallest positive Atk margin. Example: Atk 1800 against 1500 and 1000
                    // gives margins 300 and 800, so the 1500 card is chosen.
                    int smallestAtkMargin = 1000000;
                    foreach (CardCombat defCC in defCCS)
                    {
                        if (defCC != null && defCC.CombatState && defCC.isShow)
                        {
                            int atkMargin = atkCC.Atk - defCC.Atk;
                            if (atkMargin > 0 && atkMargin < smallestAtkMargin)
                            {
                                smallestAtkMargin = atkMargin;
                                damage = atkMargin;
                                target = defCC;
                            }
                        }
                    }

                    if (target == null)
                    {
                        // Second choice: a face-up defender whose Def is below this card's Atk,
                        // taking the smallest margin. Example: Atk 1800 against Def 1700 and Def
                        // 1200 picks the 1700 card.
                        int smallestDefMargin = 1000000;
                        foreach (CardCombat defCC in defCCS)
                        {
                            if (defCC != null && !defCC.CombatState && defCC.isShow)
                            {
                                int defMargin = atkCC.Atk - defCC.Def;
                                if (defMargin > 0 && defMargin < smallestDefMargin)
                                {
                                    smallestDefMargin = defMargin;
                                    target = defCC;
                                }
                            }
                        }
                    }

                    if (target == null)
                    {
                        // Last choice: the first face-down enemy card. If no card qualifies, this
                        // card does not attack.
                        foreach (CardCombat defCC in defCCS)
                        {
                            if (defCC != null && !defCC.isShow)
                            {
                                target = defCC;
                                break;
                            }
                        }
                    }
                }

                if (target != null)
                {
                    bool our = atkCC.GetOur();
                    yield return StartCoroutine(OnCardAttack(atkCC, target, our));
                }
            }
        }
        yield return new WaitForSeconds(0.5f);

        if (CombatManager.instance.combatType == CombatType.NORMAL)
            StartCoroutine(RoundOver());
        else if (CombatManager.instance.combatType == CombatType.PVP)
        {
            StartCoroutine(OnNextRound());
        }
    }

    /// <summary>
    /// Looks up a card by target code and cardDto.s on the side that our chooses.
    /// </summary>
    Card FindCardByTarget(SmartInt target, bool our, SmartInt sn)
    {
        return FindCard(GetController(our), target, sn);
    }

    Card FindCardByTargetSelf(SmartInt target, bool self, SmartInt sn)
    {
        return FindCard(GetControllerBySelf(self), target, sn);
    }

    Card FindCard(HandController controller, SmartInt target, SmartInt sn)
    {
        Card found = null;
        SmartInt sideTarget = target;
        // Codes below Global.SelfPlayer are shifted by Global.SelfPlayerOffset so that both sides'
        // codes fall on the same Target.Our* cases; the controller argument already decides which
        // side is searched.
        if (sideTarget < Global.SelfPlayer)
        {
            sideTarget += Global.SelfPlayerOffset;
        }
        switch ((int)sideTarget)
        {
            case (int)Target.OurCardGroup:
                found = controller.cardGroupPoint.Cards.Find((obj) => { return obj.cardDto.s == sn; });
                break;
            case (int)Target.OurHand:
                found = controller.CardHandList.Find((obj) => { return obj.cardDto.s == sn; });
                break;
            case (int)Target.OurCombat:
                found = controller.AllCardCombat.Find((obj) => { return obj.cardDto.s == sn; });
                break;
            case (int)Target.OurCemetery:
                found = controller.cemetery.Cards.Find((obj) => { return obj.cardDto.s == sn; });
                break;
            case (int)Target.OurTrap:
                found = controller.trap.Cards.Find((obj) => { return obj.cardDto.s == sn; });
                break;
            default:
                break;
        }
        return found;
    }

    /// <summary>
    /// With reverse, the code is read from the peer's side of view: its Our* codes (at or above
    /// Global.SelfPlayer) then point at the opponent's controller here.
    /// </summary>
    Card FindCardByTarget(SmartInt target, SmartInt sn, bool reverse)
    {
        bool our = reverse ? target < Global.SelfPlayer : target >= Global.SelfPlayer;
        return FindCard(our ? selfHandController : otherHandController, target, sn);
    }

    /// <summary>
    /// Returns the first set trap card of the given side whose rs[0] equals v, or null when there
    /// is none.
    /// </summary>
    Card FindTrap(bool our, SmartInt v)
    {
        HandController controller = GetController(our);

        Card found = null;
        foreach (Card item in controller.trap.Cards)
        {
            int trapValue = item.cardData.rs[0];
            if (item.cardData.Type == Global.CardTrapType && item.cardData.rs.Count > 0 && trapValue == v)
            {
                found = item;
                break;
            }
        }

        return found;
    }

    bool GetOurByTarget(Target target)
    {
        return (int)target >= Global.SelfPlayer;
    }

    /// <summary>
    /// Replays an action from the peer. vs[0] names the action and the matching *Parse method reads
    /// the rest of the list; unknown codes are ignored.
    /// </summary>
    void ParseAction(ActionRunDto ard)
    {
        switch ((ActionID)(int)ard.vs[0])
        {
            case ActionID.Begin:
                StartCoroutine(CombatBegin());
                break;
            case ActionID.DrawCards:
                OnDrawCardParse(ard.vs);
                break;
            // The peer's round end carries the round result: a reward ends the battle, otherwise
            // the result's cards are drawn in the next turn. Without a result, the CombatManager
            // round still advances but no turn starts.
            case ActionID.RoundOver:
                CombatManager.instance.AddRound();
                Debug.Log("ParseAction NextRound");
                if (ard.result != null)
                {
                    if (ard.result.reward != null)
                    {
                        StartCoroutine(CombatOver(ard.result.reward));
                    }
                    else
                    {
                        StartCoroutine(NextRound(ard.result.cards));
                    }
                }
                break;
            case ActionID.ChangeLife:
                OnChangeLifeParse(ard.vs);
                break;
            case ActionID.ChangeAtk:
                OnChangeAtkParse(ard.vs);
                break;
            case ActionID.ChangeDef:
                OnChangeDefParse(ard.vs);
                break;
            case ActionID.IntoCemetery:
                OnIntoCemeteryParse(ard.vs);
                break;
            case ActionID.RemovalCard:
                OnRemovalCardParse(ard.vs);
                break;
            case ActionID.Summom:
                OnSummomParse(ard.vs);
                break;
            case ActionID.AddHand:
                OnAddHandParse(ard.vs);
                break;
            case ActionID.CardAttack:
                OnCardAttackParse(ard.vs);
                break;
            case ActionID.UseMagic:
                OnUseMagicParse(ard.vs);
                break;
            case ActionID.UseTrap:
                OnUseTrapParse(ard.vs);
                break;
            case ActionID.ChangeCardState:
                OnChangeCardStateParse(ard.vs);
                break;
            case ActionID.IntoTrap:
                OnIntoTrapParse(ard.vs);
                break;
            case ActionID.JinGu:
                OnJinGuParse(ard.vs);
                break;
            case ActionID.XiaoGuoFanZhuan:
                OnFanZhuanParse(ard.vs);
                break;
            case ActionID.ShangHaiFanTan:
                OnFanTanParse(ard.vs);
                break;
            case ActionID.ShangHaiGongXiang:
                OnGongXiangParse(ard.vs);
                break;
            case ActionID.HunLuan:
                OnHunLuanParse(ard.vs);
                break;
            case ActionID.GongFangZhuanHuan:
                OnTransformAtkAndDefParse(ard.vs);
                break;
            case ActionID.TouZhenYingBi:
                OnTouZhenYingBiParse(ard.vs);
                break;
            case ActionID.TouZhenShaiZi:
                OnTouZhenShaiZiParse(ard.vs);
                break;
            case ActionID.XiQuShengMing:
                OnXiXueParse(ard.vs);
                break;
            case ActionID.WuFaShiYong:
                OnCantUseParse(ard.vs);
                break;
            case ActionID.CannalBufferByCard:
                OnCannalBufferByCardParse(ard.vs);
                break;
            case ActionID.CannalBufferByPlayer:
                OnCannalBufferByPlayerParse(ard.vs);
                break;
            case ActionID.ParticleShow:
                TexturePlay.ParticleShowParse(ard);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// PVP turn hand-over. It records and sends a RoundOver action, then flips Self, restarts the
    /// 30-second timer and updates buffers locally. Unlike NextRound it does not draw.
    /// </summary>
    IEnumerator OnNextRound()
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_RoundOver);
        CombatManager.instance.AddActionRunDto(run);

        OnPvpCombatSend(run);

        Round++;

        Self = !Self;

        roundtimeBegin = true;
        roundtime = 30;

        Summoned = false;
        CombatIng = false;
        Debug.Log("Current Self : " + Self);
        label_round.text = Round.ToString();

        //控制工具栏的设置是谁
        go_our.SetActive(Self);
        go_other.SetActive(!Self);

        foreach (var item in selfHandController.CardCambats)
        {
            if (item != null)
            {
                item.CheckBuffer();
            }
        }
        foreach (var item in otherHandController.CardCambats)
        {
            if (item != null)
            {
                item.CheckBuffer();
            }
        }

        selfHandController.CheckBuffer();
        otherHandController.CheckBuffer();

        // The begin-combat button shows only on this client's manual turn.
        if (!Self || Auto)
        {
            ButtonTween(button_beginCombat, false);
        }
        else
        {
            ButtonTween(button_beginCombat, true);
        }

        if (Self && Auto)
        {
            yield return StartCoroutine(AIControl());
        }
    }

    #region PVP 同步部分

    /// <summary>
    /// A life change with the side buffers taken into account.
    /// </summary>
    IEnumerator OnChangeLife(Card card, SmartInt life, bool our)
    {
        yield return StartCoroutine(OnChangeLife(card, life, our, true));
    }

    /// <summary>
    /// Changes a player's life by life, where a negative value is damage. card is the source and is
    /// sent with the change. The opponent's traps are checked first; after that, buffers on the
    /// affected player may flip the sign, move the change to the other player, or copy it there.
    /// </summary>
    IEnumerator OnChangeLife(Card card, SmartInt life, bool our, bool checkBuffer)
    {
        // A change of zero is only logged and is still carried out.
        if (life == 0)
        {
            Debug.LogError("OnChangeLife life can not be 0:");

        }


        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_ChangeLife);

        run.vs.Add(our ? Global.Action_Our : Global.Action_Enemy);
        run.vs.Add(life);
        // The source card's target code and value are added only when there is a source;
        // OnChangeLifeParse spots them because the list is then longer than three.
        if (card != null)
        {
            run.vs.Add((int)card.MyTarget);
            run.vs.Add(card.cardDto.s);
        }

        bool trap_pass = true;
        bool trap_priority = true;
        Card trap_card = null;
        yield return StartCoroutine(CheckTrap(run.vs, card, (pass, priority, trapcard) =>
        {
            trap_pass = pass;
            trap_priority = priority;
            trap_card = trapcard;
        }));

        if (!trap_priority && trap_card != null)
        {
            yield return StartCoroutine(OnUseTrap(trap_card));
        }

        if (trap_pass)
        {
            if (checkBuffer)
            {
                HandController control = GetController(our);
                bool canXiXue = false;
                // XiaoGuoFanZhuan flips the sign only for magic damage; the branches are exclusive, so
                // only the first buffer that matches applies.
                if (control.ExistsBuffer((int)ActionID.XiaoGuoFanZhuan) && card != null && card.cardData.Type == Global.CardMagicType)
                {
                    life = 0 - life;
                }
                else if (control.ExistsBuffer((int)ActionID.ShangHaiFanTan))
                {
                    our = !our;
                }
                else if (control.ExistsBuffer((int)ActionID.ShangHaiGongXiang))
                {
                    // ShangHaiGongXiang applies the same change to the other player as well. It is
                    // started without waiting, and checkBuffer=false stops it from looping back
                    // here.
                    StartCoroutine(OnChangeLife(card, life, !our, false));
                }
                else if (card != null && card.ExistsBuffer(ActionID.XiQuShengMing))
                {
                    canXiXue = true;
                }

                // Reached only when none of the three player buffers matched and the source card
                // has XiQuShengMing. Damage to one side then heals the other side by the same
                // amount. Example: -400 on the opponent gives +400 to the other side.
                if (canXiXue && life < 0)
                {
                    StartCoroutine(OnChangeLife(card, -life, !our, false));
                }


            }

            // The change is sent to the peer and recorded before it is applied locally, so the
            // peer sees the same order, with the side and amount that the buffers left.
            run.vs[1] = our ? Global.Action_Our : Global.Action_Enemy;
            run.vs[2] = life;
            OnPvpCombatSend(run);
            CombatManager.instance.AddActionRunDto(run);
            yield return StartCoroutine(OnChangeLifeDo(card, life, our));
        }

        if (trap_priority && trap_card != null)
        {
            yield return StartCoroutine(OnUseTrap(trap_card));
        }

    }

    /// <summary>
    /// Applies the change through that side's controller, then runs CheckLife, so a local battle
    /// ends as soon as a player reaches zero.
    /// </summary>
    IEnumerator OnChangeLifeDo(Card card, SmartInt life, bool our)
    {
        HandController control = GetController(our);

        control.ChangeHp(card, life);

        CheckLife();

        yield break;
    }

    /// <summary>
    /// Reads a side marker from a peer message. The sender's Action_Enemy means this client's own
    /// side (true); any other value means the opponent.
    /// </summary>
    bool GetPvpParseOur(SmartInt val)
    {
        return val == Global.Action_Enemy;
    }

    /// <summary>
    /// Replays a life change from the peer. vs[1] is the side and vs[2] the amount; when present,
    /// vs[3] and vs[4] locate the source card. Buffers and traps are not applied again, because the
    /// sender already applied them.
    /// </summary>
    void OnChangeLifeParse(List<SmartInt> vs)
    {
        bool our = GetPvpParseOur(vs[1]);
        SmartInt life = vs[2];
        Card card = null;
        if (vs.Count > 3)
        {
            SmartInt targettype = vs[3];
            SmartInt sn = vs[4];
            card = FindCardByTarget(targettype, our, sn);
        }

        StartCoroutine(OnChangeLifeDo(card, life, our));
    }
    #endregion

    /// <summary>
    /// An Atk change that lasts from the next round, with no extra rounds.
    /// </summary>
    IEnumerator OnChangeAtk(Card card, SmartInt atk)
    {
        yield return StartCoroutine(OnChangeAtk(card, atk, 0));
    }

    /// <summary>
    /// Changes a card's Atk for a limited time. The end round is Round + 1 + r. The change is
    /// clamped so that Atk cannot drop below zero, and a XiaoGuoFanZhuan buffer on the card's side
    /// reverses it.
    /// </summary>
    IEnumerator OnChangeAtk(Card card, SmartInt atk, SmartInt r)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_ChangeAtk);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);

        bool trap_pass = true;
        bool trap_priority = true;
        Card trap_card = null;
        yield return StartCoroutine(CheckTrap(run.vs, card, (pass, priority, trapcard) =>
        {
            trap_pass = pass;
            trap_priority = priority;
            trap_card = trapcard;
        }));

        if (!trap_priority && trap_card != null)
        {
            yield return StartCoroutine(OnUseTrap(trap_card));
        }

        if (trap_pass)
        {
            SmartInt round = Round + 1 + r;
            // Example: Atk 300 with atk -500 gives val -300, so 300 + val is 0. With atk -200, val
            // stays -200.
            SmartInt val = (card.Atk + atk < 0) ? -card.Atk : atk;

            HandController control = GetControllerByTarget((int)card.MyTarget);
            // XiaoGuoFanZhuan on the card owner's side reverses the change, so a debuff becomes a buff
            // of the same size.
            if (control.ExistsBuffer((int)ActionID.XiaoGuoFanZhuan))
            {
                val = 0 - val;
            }

            run.vs.Add(val);
            run.vs.Add(round);
            OnPvpCombatSend(run);
            yield return StartCoroutine(OnChangeAtkDo(card, val, round));
            yield return new WaitForSeconds(0.8f);
        }

        if (trap_priority && trap_card != null)
        {
            yield return StartCoroutine(OnUseTrap(trap_card));
        }

        // The action is recorded even when a trap cancelled the change; in that case the list has
        // no amount or round.
        CombatManager.instance.AddActionRunDto(run);
    }

    public IEnumerator OnChangeAtkDo(Card card, SmartInt val, SmartInt r)
    {
        card.ChangeAtk(val, r);
        yield break;
    }

    /// <summary>
    /// vs[1] and vs[2] locate the card from the peer's side of view. vs[3] is the final amount and
    /// vs[4] the end round, both already adjusted by the sender.
    /// </summary>
    void OnChangeAtkParse(List<SmartInt> vs)
    {
        SmartInt atk = vs[3];
        SmartInt round = vs[4];
        CardCombat card = (CardCombat)FindCardByTarget(vs[1], vs[2], true);
        StartCoroutine(OnChangeAtkDo(card, atk, round));
    }

    IEnumerator OnChangeDef(Card card, SmartInt def)
    {
        yield return StartCoroutine(OnChangeDef(card, def, 0));
    }

    /// <summary>
    /// Same flow as OnChangeAtk but for Def, with a shorter pause; the clamp at zero and the
    /// XiaoGuoFanZhuan reversal work the same way.
    /// </summary>
    IEnumerator OnChangeDef(Card card, SmartInt def, SmartInt r)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_ChangeDef);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);

        bool trap_pass = true;
        bool trap_priority = true;
        Card trap_card = null;
        yield return StartCoroutine(CheckTrap(run.vs, card, (pass, priority, trapcard) =>
        {
            trap_pass = pass;
            trap_priority = priority;
            trap_card = trapcard;
        }));

        if (!trap_priority && trap_card != null)
        {
            yield return StartCoroutine(OnUseTrap(trap_card));
        }

        if (trap_pass)
        {
            SmartInt round = Round + 1 + r;
            // Example: Def 500 with def -800 gives val -500.
            SmartInt val = (card.Def + def < 0) ? -card.Def : def;

            HandController control = GetControllerByTarget((int)card.MyTarget);
            if (control.ExistsBuffer((int)ActionID.XiaoGuoFanZhuan))
            {
                val = 0 - val;
            }

            run.vs.Add(val);
            run.vs.Add(round);
            OnPvpCombatSend(run);
            yield return StartCoroutine(OnChangeDefDo(card, val, round));
            yield return new WaitForSeconds(0.5f);
        }

        if (trap_priority && trap_card != null)
        {
            yield return StartCoroutine(OnUseTrap(trap_card));
        }

        CombatManager.instance.AddActionRunDto(run);
    }

    public IEnumerator OnChangeDefDo(Card card, SmartInt val, SmartInt r)
    {
        card.ChangeDef(val, r);
        yield break;
    }

    /// <summary>
    /// Mirrors OnChangeAtkParse for Def.
    /// </summary>
    void OnChangeDefParse(List<SmartInt> vs)
    {
        SmartInt def = vs[3];
        SmartInt round = vs[4];
        CardCombat card = (CardCombat)FindCardByTarget(vs[1], vs[2], true);
        StartCoroutine(OnChangeDefDo(card, def, round));
    }

    /// <summary>
    /// Sends a card to the cemetery of its own owner.
    /// </summary>
    IEnumerator OnIntoCemetery(Card card)
    {
        yield return StartCoroutine(OnIntoCemetery(card, card.GetOur()));
    }

    /// <summary>
    /// Moves a card into the cemetery of the given side, subject to the opponent's traps.
    /// Afterwards the card that reached the cemetery (CombatManager.currentCemeteryCard) can fire
    /// its own skill through CheckMonsterSkill.
    /// </summary>
    IEnumerator OnIntoCemetery(Card card, bool our)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_IntoCemetery);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);
        run.vs.Add(our ? Global.Action_Our : Global.Action_Enemy);

        bool trap_pass = true;
        bool trap_priority = true;
        Card trap_card = null;
        yield return StartCoroutine(CheckTrap(run.vs, card, (pass, priority, trapcard) =>
        {
            trap_pass = pass;
            trap_priority = priority;
            trap_card = trapcard;
        }));

        if (!trap_priority && trap_card != null)
        {
            yield return StartCoroutine(OnUseTrap(trap_card));
        }

        if (trap_pass)
        {
            // Recorded and sent before the move, so the peer applies it in the same order.
            CombatManager.instance.AddActionRunDto(run);
            OnPvpCombatSend(run);
            yield return StartCoroutine(OnIntoCemeteryDo(card, our));

            if (CombatManager.instance.currentCemeteryCard != null)
            {
                yield return StartCoroutine(CheckMonsterSkill(run, CombatManager.instance.currentCemeteryCard));
            }
        }

        if (trap_priority && trap_card != null)
        {
            yield return StartCoroutine(OnUseTrap(trap_card));
        }
    }

    IEnumerator OnIntoCemeteryDo(Card card, bool our)
    {
        yield return StartCoroutine(GetController(our).IntoCemetery(card));
    }

    /// <summary>
    /// vs[3] gives the side, and the card is searched for on that side.
    /// </summary>
    void OnIntoCemeteryParse(List<SmartInt> vs)
    {
        SmartInt target = vs[1];
        SmartInt sn = vs[2];
        bool our = GetPvpParseOur(vs[3]);
        Card card = FindCardByTarget(target, our, sn);
        StartCoroutine(OnIntoCemeteryDo(card, our));
    }

    /// <summary>
    /// Removes a card from play through cardRemovalPoint. The card's own skill is checked before it
    /// leaves, so it can still react. The trap check gets no source card, so trap conditions on the
    /// source's type are not tested.
    /// </summary>
    IEnumerator OnRemovalCard(Card card)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_RemovalCard);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);

        bool trap_pass = true;
        bool trap_priority = true;
        Card trap_card = null;
        yield return StartCoroutine(CheckTrap(run.vs, null, (pass, priority, trapcard) =>
        {
            trap_pass = pass;
            trap_priority = priority;
            trap_card = trapcard;
        }));

        if (!trap_priority && trap_card != null)
        {
            yield return StartCoroutine(OnUseTrap(trap_card));
        }

        if (trap_pass)
        {
            yield return StartCoroutine(CheckMonsterSkill(run, card));

            OnPvpCombatSend(run);
            yield return StartCoroutine(OnRemovalCardDo(card));
        }

        if (trap_priority && trap_card != null)
        {
            yield return StartCoroutine(OnUseTrap(trap_card));
        }

        CombatManager.instance.AddActionRunDto(run);
    }

    IEnumerator OnRemovalCardDo(Card card)
    {
        yield return StartCoroutine(cardRemovalPoint.RemovalCard(card));
    }

    /// <summary>
    /// Looks the card up from the peer's side of view and removes it, without traps or skills.
    /// </summary>
    void OnRemovalCardParse(List<SmartInt> vs)
    {
        SmartInt target = vs[1];
        SmartInt sn = vs[2];
        Card card = FindCardByTarget(target, sn, true);
        StartCoroutine(OnRemovalCardDo(card));
    }

    /// <summary>
    /// A normal summon.
    /// </summary>
    public IEnumerator OnSummom(Card card, bool our, bool combatState, List<Card> oblations)
    {
        yield return StartCoroutine(OnSummom(card, our, combatState, oblations, true));
    }

    /// <summary>
    /// Summons a card for side our. The message holds the card, the side, the state, the normal
    /// flag and one entry per offering. Buffers can force the state; a card taken from a cemetery
    /// first plays that cemetery's effect; offerings go to the cemetery one at a time; then the
    /// summon runs and the new combat card may fire its skill.
    /// </summary>
    public IEnumerator OnSummom(Card card, bool our, bool combatState, List<Card> oblations, bool normal)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_Summom);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);

        run.vs.Add(our ? Global.Action_Our : Global.Action_Enemy);
        run.vs.Add(combatState ? 1 : 2); //1 attack|| 2 def
        run.vs.Add(normal ? 1 : 2); //1 normal || 2 other

        if (oblations != null && oblations.Count > 0)
        {
            foreach (Card item in oblations)
            {
                run.vs.Add(card.cardDto.s);
            }
        }

        CombatManager.instance.AddActionRunDto(run);

        SummonIng = true;

        HandController controller = GetController(our);
        bool noattack = false, nodef = false;
        // WuFaShiYong with CantUseType.Attack forces defence, and with CantUseType.Def forces
        // attack. If the side has both, the later one in the list wins, because each match clears
        // the other flag.
        for (int i = 0; i < controller.buffers.Count; i++)
        {
            var buffer = controller.buffers[i];
            if ((int)buffer.ID == (int)ActionID.WuFaShiYong && (int)buffer.ToValue == (int)CantUseType.Attack)
            {
                noattack = true;
                nodef = false;
            }
            else if ((int)buffer.ID == (int)ActionID.WuFaShiYong && (int)buffer.ToValue == (int)CantUseType.Def)
            {
                noattack = false;
                nodef = true;
            }
        }

        if (noattack)
        {
            combatState = false;
        }
        else if (nodef)
        {
            combatState = true;
        }

        bool fromCemetery = false;
        // A card counts as coming from a cemetery only when its parent has a Cemetery component.
        if (card.MyTarget == Target.DoubleCemetery || card.MyTarget == Target.EnemyCemetery || card.MyTarget == Target.OurCemetery)
        {
            if (card.transform != null && card.transform.parent != null)
            {
                Cemetery cemetery = card.transform.parent.GetComponent<Cemetery>();
                if (cemetery != null)
                {
                    fromCemetery = true;
                    cemetery.ShowEffect();
                }
            }
        }

        if (fromCemetery)
        {
            yield return new WaitForSeconds(1.5f);
        }

        if (oblations != null)
        {
            // Each offering shakes for a second and then goes to the cemetery of the summoning
            // side.
            foreach (Card item in oblations)
            {
                TexturePlay.Play(9, item.transform.position);
                iTween.ShakePosition(item.gameObject, iTween.Hash("x", 0.2f, "time", 1f, "islocal", false));
                yield return new WaitForSeconds(1f);
                yield return StartCoroutine(OnIntoCemetery(item, our));
            }
        }

        // Sent after the offerings, so the peer moves the offerings before it replays the summon.
        OnPvpCombatSend(run);
        yield return StartCoroutine(OnSummomDo(card, our, combatState, normal));

        if (CombatManager.instance.currentCardCombat != null)
        {
            yield return StartCoroutine(CheckMonsterSkill(run, CombatManager.instance.currentCardCombat));
        }



        // SummonIng spans the whole summon, including offerings and skill, so CheckAuto and the
        // PVP timer wait for it.
        SummonIng = false;
        CheckAuto();
    }

    IEnumerator OnSummomDo(Card card, bool our, bool combatState, bool normal)
    {
        yield return StartCoroutine(GetController(our).Summon(card, combatState, normal));
    }

    /// <summary>
    /// vs[4] equal to 1 means attack state and vs[5] equal to 1 means a normal summon. Entries
    /// after vs[5] are not read here; each offering's cemetery move arrives as its own message.
    /// </summary>
    void OnSummomParse(List<SmartInt> vs)
    {
        SmartInt target = vs[1];
        SmartInt sn = vs[2];
        bool our = GetPvpParseOur(vs[3]);
        bool combatState = (int)vs[4] == 1;
        bool normal = (int)vs[5] == 1;
        Card card = FindCardByTarget(target, sn, true);
        StartCoroutine(OnSummomDo(card, our, combatState, normal));
    }

    /// <summary>
    /// Moves a card to the hand of side our, subject to the opponent's traps; the trap check gets
    /// no source card.
    /// </summary>
    IEnumerator OnAddHand(Card card, bool our)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_AddHand);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);
        run.vs.Add(our ? Global.Action_Our : Global.Action_Enemy);

        bool trap_pass = true;
        bool trap_priority = true;
        Card trap_card = null;
        yield return StartCoroutine(CheckTrap(run.vs, null, (pass, priority, trapcard) =>
        {
            trap_pass = pass;
            trap_priority = priority;
            trap_card = trapcard;
        }));

        if (!trap_priority && trap_card != null)
        {
            yield return StartCoroutine(OnUseTrap(trap_card));
        }

        if (trap_pass)
        {
            OnPvpCombatSend(run);
            yield return StartCoroutine(OnAddHandDo(card, our));
        }

        if (trap_priority && trap_card != null)
        {
            yield return StartCoroutine(OnUseTrap(trap_card));
        }

        CombatManager.instance.AddActionRunDto(run);
        yield break;
    }

    IEnumerator OnAddHandDo(Card card, bool our)
    {
        yield return StartCoroutine(GetController(our).AddHand(card));
        yield break;
    }

    /// <summary>
    /// Looks the card up from the peer's side of view and adds it to the hand of the side given in
    /// vs[3].
    /// </summary>
    void OnAddHandParse(List<SmartInt> vs)
    {
        SmartInt target = vs[1];
        SmartInt sn = vs[2];
        bool our = GetPvpParseOur(vs[3]);
        Card card = FindCardByTarget(target, sn, true);
        StartCoroutine(OnAddHandDo(card, our));
    }

    /// <summary>
    /// Resolves one attack by attacker on defender, or on the opposing player when defender is
    /// null. The attack is recorded, sent and animated first; the opponent's traps are checked
    /// afterwards and can cancel the damage, in which case a block effect plays on the target. our
    /// starts as the attacker's side, and life loss goes to !our after the cases below have flipped
    /// it or not.
    /// </summary>
    IEnumerator OnCardAttack(CardCombat attacker, CardCombat defender, bool our)
    {
        bool defenderShown = false;

        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_CardAttack);
        run.vs.Add((int)attacker.MyTarget);
        run.vs.Add(attacker.cardDto.s);
        run.vs.Add(our ? Global.Action_Our : Global.Action_Enemy);
        if (defender != null)
        {
            // The defender's face-up state is read here, before the animation, so the card is
            // judged by its state at the start of the attack.
            defenderShown = defender.isShow;

            run.vs.Add((int)defender.MyTarget);
            run.vs.Add(defender.cardDto.s);
        }

        CombatManager.instance.AddActionRunDto(run);
        OnPvpCombatSend(run);
        yield return StartCoroutine(OnCardAttackDo(attacker, defender, our));

        bool trap_pass = true;
        bool trap_priority = true;
        Card trap_card = null;
        yield return StartCoroutine(CheckTrap(run.vs, attacker, (pass, priority, trapcard) =>
        {
            trap_pass = pass;
            trap_priority = priority;
            trap_card = trapcard;
        }));

        if (!trap_pass)
        {
            if (defender != null)
            {
                TexturePlay.Play(5, defender.transform.position);
            }
            else
            {
                Vector3 fromPos = Vector3.zero;
                if (!Window<CombatWnd>.instance.Self)
                {
                    fromPos = Window<CombatWnd>.instance.selfHandController.sprite_head.transform.position + new Vector3(0, 0, -1);
                }
                else
                {
                    fromPos = Window<CombatWnd>.instance.otherHandController.sprite_head.transform.position + new Vector3(0, 0, -1);
                }

                TexturePlay.Play(5, fromPos);
            }
        }

        if (!trap_priority && trap_card != null)
        {
            yield return StartCoroutine(OnUseTrap(trap_card));
        }


        if (trap_pass)
        {
            SmartInt damage = 0;
            bool intoCemetery = true;
            bool ourIntoCemetery = false;
            // Losses are worked out only when there is a defender and the attacker is not under
            // JinGu; defenderShown decides which rule applies.
            if (attacker != null && defender != null && !attacker.IsJinGu)
            {
                if (defenderShown)
                {
                    if (defender.CombatState)
                    {
                        // Face-up defender in attack state: the card with the lower Atk goes to
                        // the cemetery and its owner loses the difference. Example: 1800 against
                        // 1500 destroys the defender and costs its owner 300; 1200 against 1500
                        // destroys the attacker and costs the attacker's side 300. With equal Atk
                        // the defender still goes to the cemetery and no life is lost.
                        if (attacker.Atk > defender.Atk)
                        {
                            damage = attacker.Atk - defender.Atk;
                        }
                        else if (attacker.Atk < defender.Atk)
                        {
                            damage = defender.Atk - attacker.Atk;
                            ourIntoCemetery = true;
                            our = !our;
                        }
                    }
                    else
                    {
                        //include attack > def
                        if (attacker.Atk < defender.Def)
                        {
                            // Defence-state defender with Def above the attacker's Atk: nothing is
                            // destroyed and the attacker's side loses Def minus Atk. Example: 1200
                            // against Def 1500 costs 300. Otherwise the defender goes to the
                            // cemetery and no life is lost.
                            damage = defender.Def - attacker.Atk;
                            our = !our;
                            intoCemetery = false;
                        }
                    }


                }
                else
                {
                    // A face-down defender is judged on Def alone. Atk at or below Def costs the
                    // attacker's side the difference, which is zero on a tie, and the defender
                    // stays; a higher Atk destroys the defender and no life is lost.
                    if (attacker.Atk <= defender.Def)
                    {
                        our = !our;
                        damage = defender.Def - attacker.Atk;
                        intoCemetery = false;
                    }
                }

                if (intoCemetery)
                {
                    if (ourIntoCemetery)
                    {
                        yield return StartCoroutine(OnIntoCemetery(attacker));
                    }
                    else
                    {
                        yield return StartCoroutine(OnIntoCemetery(defender));
                    }
                }
            }
            else
            {
                // No defender: the full Atk hits the opposing player. A JinGu attacker also ends
                // up here, but the check below stops it from dealing damage.
                damage = attacker.Atk;
                intoCemetery = false;
            }

            // A plain reference check: an attacker sent to the cemetery above is destroyed, and
            // Unity's != null would then spare its owner the loss.
            if (damage > 0 && !attacker.IsJinGu && (object)attacker != null)
            {
                yield return StartCoroutine(OnChangeLife(attacker, -damage, !our));
            }
        }

        if (trap_priority && trap_card != null)
        {
            yield return StartCoroutine(OnUseTrap(trap_card));
        }
    }

    /// <summary>
    /// Animation only. It records the pair for the Look* targets and moves the attacker toward the
    /// defender or toward a head: our true aims at the opponent's head. It shows a shield when a
    /// defence-state defender's Def is above the attacker's Atk, and shakes the camera harder for
    /// higher-star attackers.
    /// </summary>
    IEnumerator OnCardAttackDo(CardCombat attacker, CardCombat defender, bool our)
    {
        attackCard = attacker;
        defCard = defender;

        Vector3 pos = attacker.transform.position;

        if (our)
        {
            pos.y += 0.5f;
        }
        else
        {
            pos.y -= 0.5f;

        }

        Vector3 targetPosition = Vector3.zero;
        if (defender != null)
        {
            targetPosition = defender.transform.position;
        }
        else
        {
            if (our)
            {
                targetPosition = otherHandController.sprite_head.transform.position + new Vector3(0, 0, -1);
            }
            else
            {
                targetPosition = selfHandController.sprite_head.transform.position + new Vector3(0, 0, -1);
            }
        }

        Window<CombatFXManager>.instance.SpwanFX(Window<CombatFXManager>.instance.ZhuaJi_2, attacker.transform.position, 2);

        yield return new WaitForSeconds(0.3f);

        attacker.AttackDo(targetPosition, our);
        if (defender != null && !defender.CombatState && defender.Def > attacker.Atk)
        {
            GameObject fx = Window<CombatFXManager>.instance.SpwanFX(Window<CombatFXManager>.instance.shield_1, targetPosition - new Vector3(0, 0, 0.1f), 2);
            fx.transform.localScale = Vector3.zero;
            iTween.ScaleTo(fx, iTween.Hash("scale", Vector3.one, "time", 1, "easetype", iTween.EaseType.easeOutElastic));
            iTween.ScaleTo(fx, iTween.Hash("scale", Vector3.zero, "time", 0.5f, "delay", 1.5f, "easetype", iTween.EaseType.easeInBack));
        }

        yield return new WaitForSeconds(0.92f);

        if (defender != null)
        {
            if (!defender.CombatState && defender.Def > attacker.Atk)
            {
                Window<CombatFXManager>.instance.SpwanFX(Window<CombatFXManager>.instance.defenceHit, targetPosition - new Vector3(0, 0, 0.1f), 1);
                CameraShaker.Instance.Shaker(0.05f);

                defender.DefenceHit();
            }
            else
            {
                defender.Hurt(defender.transform.position - new Vector3(0, 0, 0.1f), our);
            }
        }
        else
        {
            GameObject fx = Window<CombatFXManager>.instance.SpwanFX(Window<CombatFXManager>.instance.ZhuaJi_1, targetPosition - new Vector3(0, 0, 0.1f), 2);
            if (our)
            {
                fx.transform.localRotation = Quaternion.identity;
            }
            else
            {
                fx.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
            }
        }

        SoundManager.Singleton.PlayOneSound("kandao");

        float valueShake = 0;
        // Shake strength by star: 4 gives 0.02, 5 gives 0.04, 6 gives 0.06, 7 gives 0.08, and
        // above 7 gives 0.1. Cards of 3 stars or less do not shake the camera.
        switch (attacker.cardData.Star)
        {
            case 4:
                valueShake = 0.02f;
                break;
            case 5:
                valueShake = 0.04f;
                break;
            case 6:
                valueShake = 0.06f;
                break;
            case 7:
                valueShake = 0.08f;
                break;
            default:
                if (attacker.cardData.Star > 4)
                {
                    valueShake = 0.1f;
                }
                break;
        }

        if (attacker.cardData.Star > 3)
        {
            CameraShaker.Instance.Shaker(valueShake);
        }


        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// Defender values are present only when the message has more than four entries.
    /// </summary>
    void OnCardAttackParse(List<SmartInt> vs)
    {
        SmartInt targetTypeA = vs[1];
        SmartInt snA = vs[2];
        bool our = GetPvpParseOur(vs[3]);
        CardCombat attacker = (CardCombat)FindCardByTarget(targetTypeA, snA, true);
        CardCombat defender = null;
        if (vs.Count > 4)
        {
            SmartInt targetTypeD = vs[4];
            SmartInt snD = vs[5];
            defender = (CardCombat)FindCardByTarget(targetTypeD, snD, true);
        }
        StartCoroutine(OnCardAttackDo(attacker, defender, our));
    }

    /// <summary>
    /// Plays a magic card. It sends and shows the use and moves the card to the cemetery. It then
    /// runs the card's vs list and, if that succeeded, its rs and rs2 lists. A coin toss earlier in
    /// the effect (CoinValue 1 or 2) limits this to rs or to rs2; without a toss both run in order.
    /// </summary>
    public IEnumerator OnUseMagic(Card card)
    {
        ResetValue();
        // MagicIng blocks the PVP timer and the manual combat start until the whole effect has
        // run.
        MagicIng = true;

        bool checkTrap = true;

        bool our = card.GetOur();

        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_UseMagic);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);
        run.vs.Add(our ? Global.Action_Our : Global.Action_Enemy);

        OnPvpCombatSend(run);
        yield return StartCoroutine(OnUseMagicDo(card, our));
        bool issuccess = true;
        if (card.cardData.vs != null && card.cardData.vs.Count > 0)
        {
            // A failed vs step, such as a selection window closed without a choice, skips rs and
            // rs2.
            yield return StartCoroutine(ActionExecute(card, card.cardData.vs, run, our, checkTrap, true, (success) =>
            {
                issuccess = success;
            }));
            checkTrap = false;
        }

        if (issuccess)
        {
            if (CoinValue == 1)
            {
                yield return StartCoroutine(ActionExecute(card, card.cardData.rs, run, our, true, true));
            }
            else if (CoinValue == 2)
            {
                yield return StartCoroutine(ActionExecute(card, card.cardData.rs2, run, our, true, true));
            }
            else
            {
                if (card.cardData.rs != null && card.cardData.rs.Count > 0)
                {
                    yield return StartCoroutine(ActionExecute(card, card.cardData.rs, run, our, true, true));
                    checkTrap = false;
                }

                if (card.cardData.rs2 != null && card.cardData.rs2.Count > 0)
                {
                    yield return StartCoroutine(ActionExecute(card, card.cardData.rs2, run, our, true, true));
                }
            }
        }
        ResetValue();
        CheckLife();
        MagicIng = false;
        CheckAuto();

        attackCard = null;
        defCard = null;
    }

    /// <summary>
    /// Shows the use and waits a second, then takes the card back out of drawCardPoint by its
    /// cardDto.s, puts it in the cemetery and lays out the hand again.
    /// </summary>
    public IEnumerator OnUseMagicDo(Card card, bool our)
    {
        SmartInt sn = card.cardDto.s;
        HandController controller = GetController(our);
        yield return StartCoroutine(controller.UseMagic(card));
        autoEffectShowMagic.Play();
        yield return new WaitForSeconds(1);

        yield return StartCoroutine(controller.IntoCemetery(controller.drawCardPoint.PopCard(sn)));
        controller.UpdateHandPosition();
    }

    void OnUseMagicParse(List<SmartInt> vs)
    {
        Card card = FindCardByTarget(vs[1], vs[2], true);
        bool our = GetPvpParseOur(vs[3]);
        StartCoroutine(OnUseMagicDo(card, our));
    }

    /// <summary>
    /// Fires a set trap of the card's owner. The vs, rs and rs2 flow is the same as in OnUseMagic,
    /// but no step checks for further traps, so a trap does not set off another trap. Effects run
    /// with isMagic false, which makes MagicController pick targets automatically in PVP.
    /// </summary>
    public IEnumerator OnUseTrap(Card card)
    {
        bool our = card.GetOur();

        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_UseTrap);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);
        run.vs.Add(our ? Global.Action_Our : Global.Action_Enemy);

        OnPvpCombatSend(run);

        yield return StartCoroutine(OnUseTrapDo(card, our));

        bool issuccess = true;
        if (card.cardData.vs != null && card.cardData.vs.Count > 0)
        {
            yield return StartCoroutine(ActionExecute(card, card.cardData.vs, run, our, false, false, (success) =>
            {
                issuccess = success;
            }));
        }

        if (issuccess)
        {
            if (CoinValue == 1)
            {
                yield return StartCoroutine(ActionExecute(card, card.cardData.rs, run, our, false, false));
            }
            else if (CoinValue == 2)
            {
                yield return StartCoroutine(ActionExecute(card, card.cardData.rs2, run, our, false, false));
            }
            else
            {
                // Without a coin result, rs runs first and rs2 follows only when it has entries.
                yield return StartCoroutine(ActionExecute(card, card.cardData.rs, run, our, false, false));
                if (card.cardData.rs2 != null && card.cardData.rs2.Count > 0)
                {
                    yield return StartCoroutine(ActionExecute(card, card.cardData.rs2, run, our, false, false));
                }
            }
        }

        ResetValue();
        CombatManager.instance.AddActionRunDto(run);
        GetController(our).UpdateHandPosition();
        CheckLife();

        attackCard = null;
        defCard = null;
    }

    /// <summary>
    /// Trap counterpart of OnUseMagicDo: it shows the trap, waits a second, then pops the card by
    /// cardDto.s into the cemetery.
    /// </summary>
    public IEnumerator OnUseTrapDo(Card card, bool our)
    {
        MonoBehaviour.print("OnUseTrapDo" + card.name);

        SmartInt sn = card.cardDto.s;
        HandController controller = GetController(our);
        yield return StartCoroutine(controller.UseTarp(card));

        autoEffectShowTrap.Play();
        yield return new WaitForSeconds(1);

        yield return StartCoroutine(controller.IntoCemetery(controller.drawCardPoint.PopCard(sn)));
        GetController(our).UpdateHandPosition();
    }

    void OnUseTrapParse(List<SmartInt> vs)
    {
        Card card = FindCardByTarget(vs[1], vs[2], true);
        bool our = GetPvpParseOur(vs[3]);
        StartCoroutine(OnUseTrapDo(card, our));
    }

    IEnumerator ActionExecute(Card card, List<SmartInt> vs, ActionRunDto run, bool self, bool checkTrap, bool isMagic)
    {
        yield return StartCoroutine(ActionExecute(card, vs, run, self, checkTrap, isMagic, null));
    }

    /// <summary>
    /// Picks targets with MagicController, then applies them with MagicExecute. callback is called
    /// only on failure, with false, so a caller that starts with true keeps true on success. When
    /// checkTrap is set, the opponent's traps are checked between the two steps against the
    /// triggering action's list, and a trap that blocks plays a cancel effect at the card or at the
    /// draw point.
    /// </summary>
    IEnumerator ActionExecute(Card card, List<SmartInt> vs, ActionRunDto run, bool self, bool checkTrap, bool isMagic, OnActionExecuteDelegate callback)
    {
        List<Card> vsCards1 = new List<Card>();
        List<Card> vsCards2 = new List<Card>();

        bool issuccess = false;
        yield return StartCoroutine(MagicController(card, vs, self, isMagic, (success, cards1, cards2) =>
        {
            issuccess = success;
            if (success)
            {
                vsCards1 = cards1;
                vsCards2 = cards2;
            }
        }));

        if (!issuccess)
        {
            if (callback != null)
            {
                callback(issuccess);
            }
            yield break;
        }

        if (checkTrap)
        {
            bool trap_pass = true;
            bool trap_priority = true;
            Card trap_card = null;
            yield return StartCoroutine(CheckTrap(run.vs, null, (pass, priority, trapcard) =>
            {
                trap_pass = pass;
                trap_priority = priority;
                trap_card = trapcard;
            }));

            if (!trap_pass)
            {
                if (card != null && card.transform != null)
                {
                    TexturePlay.Play(11, card.transform.position);
                }
                else
                {
                    TexturePlay.Play(11, GetController(self).drawCardPoint.transform.position);
                }
                yield return new WaitForSeconds(1);
            }

            if (!trap_priority && trap_card != null)
            {
                yield return StartCoroutine(OnUseTrap(trap_card));
            }

            if (trap_pass)
            {
                yield return StartCoroutine(MagicExecute(card, vs, vsCards1, vsCards2, self));
            }

            if (trap_priority && trap_card != null)
            {
                yield return StartCoroutine(OnUseTrap(trap_card));
            }

        }
        else
        {
            yield return StartCoroutine(MagicExecute(card, vs, vsCards1, vsCards2, self));
        }
    }

    /// <summary>
    /// Switches a combat card between attack and defence. WuFaShiYong buffers on the card's side
    /// override the requested state, as in OnSummom. No trap check is made.
    /// </summary>
    public IEnumerator OnChangeCardState(CardCombat card, bool isAttack)
    {
        HandController controller = GetControllerByTarget((int)card.MyTarget);
        bool noattack = false, nodef = false;
        for (int i = 0; i < controller.buffers.Count; i++)
        {
            var buffer = controller.buffers[i];

            if ((int)buffer.ID == (int)ActionID.WuFaShiYong && (int)buffer.ToValue == (int)CantUseType.Attack)
            {
                noattack = true;
                nodef = false;
            }
            else if ((int)buffer.ID == (int)ActionID.WuFaShiYong && (int)buffer.ToValue == (int)CantUseType.Def)
            {
                noattack = false;
                nodef = true;
            }
        }

        if (noattack)
        {
            isAttack = false;
        }
        else if (nodef)
        {
            isAttack = true;
        }


        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_ChangeCardState);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);
        run.vs.Add(isAttack ? 1 : 2);
        CombatManager.instance.AddActionRunDto(run);
        OnPvpCombatSend(run);
        yield return StartCoroutine(OnChangeCardStateDo(card, isAttack));
    }

    public IEnumerator OnChangeCardStateDo(CardCombat card, bool isAttack)
    {
        yield return StartCoroutine(card.ChangeCombatState(isAttack));
    }

    /// <summary>
    /// vs[3] equal to 1 means attack state.
    /// </summary>
    void OnChangeCardStateParse(List<SmartInt> vs)
    {
        bool isAttack = (int)vs[3] == 1;
        CardCombat card = (CardCombat)FindCardByTarget(vs[1], vs[2], true);
        StartCoroutine(OnChangeCardStateDo(card, isAttack));
    }

    /// <summary>
    /// Sets a trap card for side our, subject to the opponent's traps, and then lays out that
    /// side's hand again.
    /// </summary>
    public IEnumerator OnIntoTrap(Card card, bool our)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_IntoTrap);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);
        run.vs.Add(our ? Global.Action_Our : Global.Action_Enemy);
        bool trap_pass = true;
        bool trap_priority = true;
        Card trap_card = null;
        yield return StartCoroutine(CheckTrap(run.vs, null, (pass, priority, trapcard) =>
        {
            trap_pass = pass;
            trap_priority = priority;
            trap_card = trapcard;
        }));

        if (!trap_priority && trap_card != null)
        {
            yield return StartCoroutine(OnUseTrap(trap_card));
        }

        if (trap_pass)
        {
            OnPvpCombatSend(run);
            yield return StartCoroutine(OnIntoTrapDo(card, our));
        }

        if (trap_priority && trap_card != null)
        {
            yield return StartCoroutine(OnUseTrap(trap_card));
        }

        CombatManager.instance.AddActionRunDto(run);
        GetController(our).UpdateHandPosition();
    }

    public IEnumerator OnIntoTrapDo(Card card, bool our)
    {
        yield return StartCoroutine(GetController(our).IntoTrap(card));
        GetController(our).UpdateHandPosition();
    }

    void OnIntoTrapParse(List<SmartInt> vs)
    {
        bool our = GetPvpParseOur(vs[3]);
        Card card = FindCardByTarget(vs[1], vs[2], true);
        StartCoroutine(OnIntoTrapDo(card, our));
    }

    /// <summary>
    /// Applies JinGu to a card with the given round value. OnFanZhuan, OnFanTan, OnGongXiang,
    /// OnHunLuan, OnTransformAtkAndDef, OnXiXue, OnCantUse and the two buffer-cancel coroutines
    /// follow the same order of send, apply, record and pause, and none of them checks traps.
    /// </summary>
    IEnumerator OnJinGu(Card card, SmartInt round)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_JinGu);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);
        run.vs.Add(round);

        OnPvpCombatSend(run);

        yield return StartCoroutine(OnJinGuDo(card, round));

        CombatManager.instance.AddActionRunDto(run);
        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator OnJinGuDo(Card card, SmartInt round)
    {
        card.JinGu(round);
        yield break;
    }

    void OnJinGuParse(List<SmartInt> vs)
    {
        SmartInt round = vs[3];
        Card card = FindCardByTarget(vs[1], vs[2], true);
        StartCoroutine(OnJinGuDo(card, round));
    }

    /// <summary>
    /// Calls XiaoGuoFanZhuanBuffer on the chosen player's controller. The card goes into the
    /// message so the peer can find it, but the Do step uses only the round and the side.
    /// </summary>
    IEnumerator OnFanZhuan(Card card, SmartInt round, bool our)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_XiaoGuoFanZhuan);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);
        run.vs.Add(round);
        run.vs.Add(our ? Global.Action_Our : Global.Action_Enemy);

        OnPvpCombatSend(run);

        yield return StartCoroutine(OnFanZhuanDo(card, round, our));

        CombatManager.instance.AddActionRunDto(run);
        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator OnFanZhuanDo(Card card, SmartInt round, bool our)
    {
        GetController(our).XiaoGuoFanZhuanBuffer(round);
        yield break;
    }

    void OnFanZhuanParse(List<SmartInt> vs)
    {
        SmartInt round = vs[3];
        bool our = GetPvpParseOur(vs[4]);
        Card card = FindCardByTarget(vs[1], vs[2], true);
        StartCoroutine(OnFanZhuanDo(card, round, our));
    }

    /// <summary>
    /// Same as OnFanZhuan, but it gives the chosen player ShangHaiFanTanBuffer.
    /// </summary>
    IEnumerator OnFanTan(Card card, SmartInt round, bool our)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_ShangHaiFanTan);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);
        run.vs.Add(round);
        run.vs.Add(our ? Global.Action_Our : Global.Action_Enemy);

        OnPvpCombatSend(run);

        yield return StartCoroutine(OnFanTanDo(card, round, our));

        CombatManager.instance.AddActionRunDto(run);
        yield return new WaitForSeconds(0.5f);
        yield break;
    }

    public IEnumerator OnFanTanDo(Card card, SmartInt round, bool our)
    {
        GetController(our).ShangHaiFanTanBuffer(round);
        yield break;
    }

    void OnFanTanParse(List<SmartInt> vs)
    {
        SmartInt round = vs[3];
        bool our = GetPvpParseOur(vs[4]);
        Card card = FindCardByTarget(vs[1], vs[2], true);
        StartCoroutine(OnFanTanDo(card, round, our));
    }

    /// <summary>
    /// Same as OnFanZhuan, but it gives the chosen player ShangHaiGongXiangBuffer.
    /// </summary>
    IEnumerator OnGongXiang(Card card, SmartInt round, bool our)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_ShangHaiGongXiang);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);
        run.vs.Add(round);
        run.vs.Add(our ? Global.Action_Our : Global.Action_Enemy);

        OnPvpCombatSend(run);

        yield return StartCoroutine(OnGongXiangDo(card, round, our));

        CombatManager.instance.AddActionRunDto(run);

        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator OnGongXiangDo(Card card, SmartInt round, bool our)
    {
        GetController(our).ShangHaiGongXiangBuffer(round);
        yield break;
    }

    void OnGongXiangParse(List<SmartInt> vs)
    {
        SmartInt round = vs[3];
        bool our = GetPvpParseOur(vs[4]);
        Card card = FindCardByTarget(vs[1], vs[2], true);
        StartCoroutine(OnGongXiangDo(card, round, our));
    }

    /// <summary>
    /// Applies HunLuan to a card with the given round value; while a card IsHunLuan, ICombatBegin
    /// picks its targets at random.
    /// </summary>
    IEnumerator OnHunLuan(Card card, SmartInt round)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_HunLuan);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);
        run.vs.Add(round);

        OnPvpCombatSend(run);

        yield return StartCoroutine(OnHunLuanDo(card, round));

        CombatManager.instance.AddActionRunDto(run);

        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator OnHunLuanDo(Card card, SmartInt round)
    {
        card.HunLuan(round);
        yield break;
    }

    void OnHunLuanParse(List<SmartInt> vs)
    {
        SmartInt round = vs[3];
        Card card = FindCardByTarget(vs[1], vs[2], true);
        StartCoroutine(OnHunLuanDo(card, round));
    }

    /// <summary>
    /// Applies TransformAtkAndDef to a card with the given round value.
    /// </summary>
    IEnumerator OnTransformAtkAndDef(Card card, SmartInt round)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_GongFangZhuanHuan);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);
        run.vs.Add(round);

        OnPvpCombatSend(run);

        yield return StartCoroutine(OnTransformAtkAndDefDo(card, round));

        CombatManager.instance.AddActionRunDto(run);

        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator OnTransformAtkAndDefDo(Card card, SmartInt round)
    {
        card.TransformAtkAndDef(round);
        yield break;
    }

    void OnTransformAtkAndDefParse(List<SmartInt> vs)
    {
        SmartInt round = vs[3];
        Card card = FindCardByTarget(vs[1], vs[2], true);
        StartCoroutine(OnTransformAtkAndDefDo(card, round));
    }

    /// <summary>
    /// Opens the coin window and waits for its result, which is stored in CoinValue.
    /// </summary>
    IEnumerator OnTouZhenYingBi(Card card)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_TouZhenYingBi);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);

        yield return StartCoroutine(Window<CoinsWnd>.instance.Open(val =>
        {
            CoinValue = val;
        }));

        // The toss result is stored in CoinValue for rs/rs2 branching and also sent so the peer
        // replays the same face.
        run.vs.Add(CoinValue);

        OnPvpCombatSend(run);
        CombatManager.instance.AddActionRunDto(run);
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// The peer only replays the toss on its coin window with the sender's value. Its own CoinValue
    /// stays as it is, since the effects themselves are not run again there.
    /// </summary>
    void OnTouZhenYingBiParse(List<SmartInt> vs)
    {
        SmartInt val = vs[3];
        Card card = FindCardByTarget(vs[1], vs[2], true);
        StartCoroutine(Window<CoinsWnd>.instance.Dui(val));
    }

    /// <summary>
    /// Opens the dice window and stores the result in DiceValue, where later steps of the same
    /// effect use it as a multiplier; unlike the coin it adds no pause.
    /// </summary>
    IEnumerator OnTouZhenShaiZi(Card card)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_TouZhenShaiZi);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);

        yield return StartCoroutine(Window<DiceWnd>.instance.Open(val =>
        {
            DiceValue = val;
        }));

        run.vs.Add(DiceValue);

        OnPvpCombatSend(run);
        CombatManager.instance.AddActionRunDto(run);
    }

    /// <summary>
    /// Replays the sender's dice value on the peer's dice window only.
    /// </summary>
    void OnTouZhenShaiZiParse(List<SmartInt> vs)
    {
        SmartInt val = vs[3];
        Card card = FindCardByTarget(vs[1], vs[2], true);
        StartCoroutine(Window<DiceWnd>.instance.Dui(val));
    }

    /// <summary>
    /// Applies XiXue to a card with the given round value.
    /// </summary>
    IEnumerator OnXiXue(Card card, SmartInt round, bool our)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_XiQuShengMing);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);
        run.vs.Add(round);

        OnPvpCombatSend(run);

        yield return StartCoroutine(OnXiXueDo(card, round));

        CombatManager.instance.AddActionRunDto(run);
        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator OnXiXueDo(Card card, SmartInt round)
    {
        card.XiXue(round);
        yield break;
    }

    void OnXiXueParse(List<SmartInt> vs)
    {
        SmartInt round = vs[3];
        Card card = FindCardByTarget(vs[1], vs[2], true);
        StartCoroutine(OnXiXueDo(card, round));
    }

    /// <summary>
    /// Gives a player a WuFaShiYong buffer of kind v with the given round value. The AI links,
    /// OnSummom and OnChangeCardState compare that kind against CantUseType values.
    /// </summary>
    IEnumerator OnCantUse(Card card, SmartInt round, SmartInt v, bool our)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_WuFaShiYong);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);
        run.vs.Add(round);
        run.vs.Add(v);
        run.vs.Add(our ? Global.Action_Our : Global.Action_Enemy);

        OnPvpCombatSend(run);

        yield return StartCoroutine(OnCantUseDo(card, round, v, our));

        CombatManager.instance.AddActionRunDto(run);
        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator OnCantUseDo(Card card, SmartInt round, SmartInt val, bool our)
    {
        GetController(our).CantUserBuffer(round, val);
        yield break;
    }

    void OnCantUseParse(List<SmartInt> vs)
    {
        SmartInt round = vs[3];
        SmartInt v = vs[4];
        bool our = GetPvpParseOur(vs[5]);
        Card card = FindCardByTarget(vs[1], vs[2], true);
        StartCoroutine(OnCantUseDo(card, round, v, our));
    }

    /// <summary>
    /// Cancels buffer id on one card.
    /// </summary>
    IEnumerator OnCannalBufferByCard(Card card, SmartInt id)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_CannalBufferByCard);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);
        run.vs.Add(id);

        OnPvpCombatSend(run);

        yield return StartCoroutine(OnCannalBufferByCardDo(card, id));

        CombatManager.instance.AddActionRunDto(run);
        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator OnCannalBufferByCardDo(Card card, SmartInt id)
    {
        card.CannalBuffer(id);
        yield break;
    }

    void OnCannalBufferByCardParse(List<SmartInt> vs)
    {
        SmartInt id = vs[3];
        Card card = FindCardByTarget(vs[1], vs[2], true);
        StartCoroutine(OnCannalBufferByCardDo(card, id));
    }

    /// <summary>
    /// Cancels buffer id on a player; the card is sent only for lookup on the peer.
    /// </summary>
    IEnumerator OnCannalBufferByPlayer(Card card, SmartInt id, bool our)
    {
        ActionRunDto run = new ActionRunDto();
        run.vs.Add((int)Global.Action_CannalBufferByPlayer);
        run.vs.Add((int)card.MyTarget);
        run.vs.Add(card.cardDto.s);
        run.vs.Add(id);
        run.vs.Add(our ? Global.Action_Our : Global.Action_Enemy);

        OnPvpCombatSend(run);

        yield return StartCoroutine(OnCannalBufferByPlayerDo(card, id, our));

        CombatManager.instance.AddActionRunDto(run);
        yield return new WaitForSeconds(0.5f);
    }

    public IEnumerator OnCannalBufferByPlayerDo(Card card, SmartInt id, bool our)
    {
        GetController(our).CannalBuffer(id);
        yield break;
    }

    void OnCannalBufferByPlayerParse(List<SmartInt> vs)
    {
        SmartInt id = vs[3];
        bool our = GetPvpParseOur(vs[4]);
        Card card = FindCardByTarget(vs[1], vs[2], true);
        StartCoroutine(OnCannalBufferByPlayerDo(card, id, our));
    }

    /// <summary>
    /// Ends the battle. mCombatOver stops automatic turns, and after a second a result window
    /// opens. A win shows the rank, PVP or normal reward window, depending on which part of the
    /// reward is set; a loss shows the rank or normal lose window. Closing any of them refreshes
    /// user info and loads the main screen, and every path except the PVP reward also clears the
    /// level data.
    /// </summary>
    IEnumerator CombatOver(RewardDto reward)
    {
        mCombatOver = true;
        UserInfoManager.instance.upLevelResult = reward.win;

        yield return new WaitForSeconds(1);

        if (reward.win)
        {
            if (reward.rr != null)
            {
                Window<RankCombatRewardWnd>.instance.Open(reward, () =>
                {
                    CombatManager.instance.levelData = null;
                    CombatManager.instance.levelInfo = null;
                    Window<MainMonoBehavior>.instance.UpdateUserInfo(() =>
                    {
                        UserInfoManager.instance.Guide_Index = 0;
                        Global.OnLoadMainUI();
                    });
                });
            }
            else if (reward.pvpr != null)
            {
                Window<PvpCombatRewardWnd>.instance.Open(reward, () =>
                {
                    Window<MainMonoBehavior>.instance.UpdateUserInfo(() =>
                        {
                            UserInfoManager.instance.Guide_Index = 0;
                            Global.OnLoadMainUI();
                        });
                });
            }
            else
            {
                Window<CombatRewardWnd>.instance.Open(reward, () =>
                {

                    CombatManager.instance.levelData = null;
                    CombatManager.instance.levelInfo = null;
                    Window<MainMonoBehavior>.instance.UpdateUserInfo(() =>
                    {
                        UserInfoManager.instance.Guide_Index = 0;
                        Global.OnLoadMainUI();
                    });
                });
            }
        }
        else
        {
            if (RankWnd.isRankIntoCombat)
            {
                Window<CombatLoseWnd>.instance.RankOverOpen(() =>
                {
                    CombatManager.instance.levelData = null;
                    CombatManager.instance.levelInfo = null;
                    Window<MainMonoBehavior>.instance.UpdateUserInfo(() =>
                    {
                        UserInfoManager.instance.Guide_Index = 0;
                        Global.OnLoadMainUI();
                    });
                });
            }
            else
            {
                Window<CombatLoseWnd>.instance.Open(() =>
                {
                    CombatManager.instance.levelData = null;
                    CombatManager.instance.levelInfo = null;
                    Window<MainMonoBehavior>.instance.UpdateUserInfo(() =>
                    {
                        UserInfoManager.instance.Guide_Index = 0;
                        Global.OnLoadMainUI();
                    });
                });
            }

        }
    }

    /// <summary>
    /// Reports failure of a step to ActionExecute's caller.
    /// </summary>
    delegate void OnActionExecuteDelegate(bool success);

    /// <summary>
    /// Target result: a success flag plus the two card lists after filtering and trimming.
    /// </summary>
    delegate void OnExecuteDelegate(bool success, List<Card> cards1, List<Card> cards2);
    /// <summary>
    /// Chooses targets for one effect list. It reads vs[0] as the action, vs[4] as the target area,
    /// vs[6] as the selection type, vs[7] as the count, and vs[8]/vs[9] and vs[10]/vs[11] as
    /// optional filter pairs. Life changes and Cannal need no targets and succeed with null lists.
    /// </summary>
    IEnumerator MagicController(Card card, List<SmartInt> vs, bool self, bool isMagic, OnExecuteDelegate callback)
    {
        Debug.Log("MagicController card is " + card.cardDto.i);
        Debug.Log("vs Count :" + vs.Count);

        if (vs.Count <= 0)
        {
            callback(true, null, null);
            yield break;
        }
        if ((int)vs[0] == Global.Action_ChangeLife || (int)vs[0] == Global.Action_Cannal)
        {
            callback(true, null, null);
            yield break;
        }

        SmartInt target = 0;
        SmartInt targetType = 0;
        SmartInt targetNum = 0;
        SmartInt targetNumCache = 0;
        SmartInt filterTarget = 0;
        SmartInt filter = 0;

        if (vs.Count > 4)
        {
            target = vs[4];
        }
        if (vs.Count > 6)
        {
            targetType = vs[6];
        }
        if (vs.Count > 7)
        {
            targetNum = vs[7];
        }

        CardsByTargetClass cardsByTarget = GetCardsByTarget(target, card, self);

        List<Card> selectcards = cardsByTarget.cards1;
        List<Card> selectcards2 = cardsByTarget.cards2;

        if (vs.Count >= 10)
        {
            selectcards = CardsFilter(card, selectcards, vs[8], vs[9]);
            selectcards2 = CardsFilter(card, selectcards2, vs[8], vs[9]);
        }

        if (vs.Count >= 12)
        {
            selectcards = CardsFilter(card, selectcards, vs[10], vs[11]);
            selectcards2 = CardsFilter(card, selectcards2, vs[10], vs[11]);
        }

        targetNumCache = targetNum;
        // A negative count is a required minimum: -2 fails unless there are at least two
        // candidates in total, and otherwise selects two.
        if (targetNum < 0)
        {
            targetNum = (SmartInt)Mathf.Abs(targetNum);
            if (selectcards.Count + selectcards2.Count < (int)targetNum)
            {
                callback(false, selectcards, selectcards2);
                yield break;
            }
        }

        // Example: a count of 2 with a dice roll of 3 gives 6 targets.
        if (DiceValue > 0)
        {
            targetNum *= DiceValue;
        }

        // Having no candidates still counts as success, with empty lists.
        if (selectcards == null || selectcards2 == null || selectcards.Count + selectcards2.Count <= 0)
        {
            callback(true, selectcards, selectcards2);
            yield break;
        }

        if (targetType == Global.TargetType_OneVersus)
        {
            callback(true, selectcards, selectcards2);
            yield break;
        }
        // Head takes the first N cards of each list and Rand takes N at random; in both cases N is
        // capped at the list's size.
        if (targetType == Global.TargetType_Head)
        {
            if (selectcards != null)
            {
                selectcards = selectcards.GetRange(0, (int)targetNum <= selectcards.Count ? (int)targetNum : selectcards.Count);
            }
            if (selectcards2 != null)
            {
                selectcards2 = selectcards2.GetRange(0, (int)targetNum <= selectcards2.Count ? (int)targetNum : selectcards2.Count);
            }
            callback(true, selectcards, selectcards2);
            yield break;
        }
        if (targetType == Global.TargetType_Rand)
        {
            if (selectcards != null)
            {
                selectcards = Global.RandomSortList<Card>(selectcards, (int)targetNum <= selectcards.Count ? (int)targetNum : selectcards.Count);
            }
            if (selectcards2 != null)
            {
                selectcards2 = Global.RandomSortList<Card>(selectcards2, (int)targetNum <= selectcards2.Count ? (int)targetNum : selectcards2.Count);
            }
            callback(true, selectcards, selectcards2);
            yield break;
        }

        // Targets are picked automatically on the opponent's turn, in Auto, when Self is true but
        // the owner flag self is false, and in PVP for non-magic effects. Only this client's
        // manual turn on its own magic goes on to the selection window below.
        if ((Self && !self) || (!Self || Auto) || (CombatManager.instance.combatType == CombatType.PVP && !isMagic))
        {
            // Automatic cemetery effects take the highest-star cards first.
            if ((int)vs[0] == Global.Action_IntoCemetery)
            {
                if (selectcards != null && selectcards.Count > 0)
                {
                    selectcards.Sort((Card x, Card y) => y.cardData.Star.CompareTo(x.cardData.Star));
                    selectcards = selectcards.GetRange(0, (int)targetNum <= selectcards.Count ? (int)targetNum : selectcards.Count);
                }
                if (selectcards2 != null && selectcards2.Count > 0)
                {
                    selectcards2.Sort((Card x, Card y) => y.cardData.Star.CompareTo(x.cardData.Star));
                    selectcards2 = selectcards2.GetRange(0, (int)targetNum <= selectcards2.Count ? (int)targetNum : selectcards2.Count);
                }
                callback(true, selectcards, selectcards2);
                yield break;
            }
            else
            {
                if (selectcards != null)
                {
                    selectcards = Global.RandomSortList<Card>(selectcards, (int)targetNum <= selectcards.Count ? (int)targetNum : selectcards.Count);
                }
                if (selectcards2 != null)
                {
                    selectcards2 = Global.RandomSortList<Card>(selectcards2, (int)targetNum <= selectcards2.Count ? (int)targetNum : selectcards2.Count);
                }
                callback(true, selectcards, selectcards2);
                yield break;
            }
        }

        // Manual choice in the card selection window. For ChangeOurs the player picks from each
        // side separately; for other actions the player picks once from both lists together, and
        // the window's second callback reports failure. Any other selection type reaching this
        // point returns without calling callback, which ActionExecute counts as failure.
        if (targetType == Global.TargetType_Type)
        {
            if ((int)vs[0] == Global.Action_ChangeOurs)
            {
                List<Card> tempcards1 = null;
                List<Card> tempcards2 = null;
                yield return StartCoroutine(Window<CardSelectWnd>.instance.OpenSelect(selectcards, (int)targetNumCache, (cards, cardindexs) =>
                {
                    tempcards1 = cards;
                }, null));

                yield return StartCoroutine(Window<CardSelectWnd>.instance.OpenSelect(selectcards2, (int)targetNumCache, (cards, cardindexs) =>
                {
                    tempcards2 = cards;
                }, null));
                callback(true, tempcards1, tempcards2);
            }
            else
            {
                List<Card> tempSelectCards = new List<Card>();
                tempSelectCards.AddRange(selectcards);
                tempSelectCards.AddRange(selectcards2);

                yield return StartCoroutine(Window<CardSelectWnd>.instance.OpenSelect(tempSelectCards, (int)targetNumCache, (cards, cardindexs) =>
                {
                    callback(true, cards, null);
                }, () =>
                {
                    callback(false, null, null);
                }));
            }
        }
    }

    /// <summary>
    /// Applies one effect list to the chosen cards. vs[1] means something different for each
    /// action: a sign for life, Atk and Def changes (2 makes them negative), a side for cemetery
    /// and hand moves, a state for summons and state changes, a kind or id for buffers. A positive
    /// DiceValue multiplies amounts, and timed effects use Round + LastRound, at least 1.
    /// </summary>
    IEnumerator MagicExecute(Card card, List<SmartInt> vs, List<Card> cards1, List<Card> cards2, bool self)
    {
        if (vs.Count <= 0)
        {
            yield break;
        }

        switch (vs[0])
        {
            case Global.Action_ChangeLife:
                SmartInt life = vs[2];
                if ((int)vs[1] == 2)
                {
                    life = -life;
                }

                if (DiceValue > 0)
                {
                    life *= DiceValue;
                }

                // Without vs[4] the effect owner's life changes; otherwise Target.OurLife means
                // the owner and any other value means the opponent.
                bool who = self;
                if (vs.Count >= 5)
                {
                    who = (int)vs[4] == (int)Target.OurLife ? self : !self;
                }
                Debug.Log("target : " + who);

                if (life > 0)
                {
                    TexturePlay.Play(19, GetController(who).filled_hp.transform.position);
                }
                else if (life < 0)
                {
                    TexturePlay.Play(8, GetController(who).filled_hp.transform.position);
                }
                yield return new WaitForSeconds(0.5f);

                yield return StartCoroutine(OnChangeLife(card, life, who));
                break;

            case Global.Action_ChangeAtk:
                SmartInt atk = vs[2];
                if ((int)vs[1] == 2)
                {
                    atk = -atk;
                }

                if (DiceValue > 0)
                {
                    atk *= DiceValue;
                }

                Debug.Log("DiceValue:" + DiceValue);

                foreach (Card item in cards1)
                {
                    if (atk > 0)
                    {
                        TexturePlay.Play(18, item.transform.position);
                    }
                    else
                    {
                        TexturePlay.Play(7, item.transform.position);
                    }
                    yield return StartCoroutine(OnChangeAtk(item, atk, card.cardData.LastRound));
                }

                if (cards2 != null)
                {
                    foreach (Card item in cards2)
                    {
                        if (atk > 0)
                        {
                            TexturePlay.Play(18, item.transform.position);
                        }
                        else
                        {
                            TexturePlay.Play(7, item.transform.position);
                        }
                        yield return StartCoroutine(OnChangeAtk(item, atk, card.cardData.LastRound));
                    }
                }

                break;

            case Global.Action_ChangeDef:
                SmartInt def = vs[2];
                if ((int)vs[1] == 2)
                {
                    def = -def;
                }

                if (DiceValue > 0)
                {
                    def *= DiceValue;
                }

                foreach (Card item in cards1)
                {
                    if (def > 0)
                    {
                        TexturePlay.Play(18, item.transform.position);
                    }
                    else
                    {
                        TexturePlay.Play(7, item.transform.position);
                    }
                    yield return StartCoroutine(OnChangeDef(item, def, card.cardData.LastRound));
                }

                if (cards2 != null)
                {
                    foreach (Card item in cards2)
                    {
                        if (def > 0)
                        {
                            TexturePlay.Play(18, item.transform.position);
                        }
                        else
                        {
                            TexturePlay.Play(7, item.transform.position);
                        }
                        yield return StartCoroutine(OnChangeDef(item, def, card.cardData.LastRound));
                    }
                }

                break;

            case Global.Action_IntoCemetery:
                if (cards1 != null)
                {
                    // Listed before any move, so CheckTrap, reached through OnIntoCemetery, passes
                    // over traps that are themselves being moved by this effect.
                    IntoCemeteryCards.AddRange(cards1);
                }
                if (cards2 != null)
                {
                    IntoCemeteryCards.AddRange(cards2);
                }

                // A value of 3 sends cards1 to the owner's cemetery and cards2 to the other
                // side's. Otherwise only cards1 moves, to the owner's side when vs[1] is 1 and to
                // the other side for any other value.
                if ((int)vs[1] == 3)
                {
                    if (card.cardData.Show > 0)
                    {
                        foreach (var item in cards1)
                        {
                            TexturePlay.Play(card.cardData.Show, item.transform.position);
                        }
                        foreach (var item in cards2)
                        {
                            TexturePlay.Play(card.cardData.Show, item.transform.position);
                        }
                        yield return new WaitForSeconds(1);
                    }


                    foreach (Card item in cards1)
                    {
                        yield return StartCoroutine(OnIntoCemetery(item, self));
                    }
                    foreach (Card item in cards2)
                    {
                        yield return StartCoroutine(OnIntoCemetery(item, !self));
                    }
                }
                else
                {
                    if (card.cardData.Show > 0)
                    {
                        foreach (var item in cards1)
                        {
                            TexturePlay.Play(card.cardData.Show, item.transform.position);
                        }
                        yield return new WaitForSeconds(1.5f);
                    }

                    foreach (Card item in cards1)
                    {
                        yield return StartCoroutine(OnIntoCemetery(item, (int)vs[1] == 1 ? self : !self));
                    }
                }

                IntoCemeteryCards.Clear();
                break;

            case Global.Action_RemovalCard:
                foreach (Card item in cards1)
                {
                    yield return StartCoroutine(OnRemovalCard(item));
                }
                if (cards2 != null)
                {
                    foreach (Card item in cards2)
                    {
                        yield return StartCoroutine(OnRemovalCard(item));
                    }
                }
                break;

            case Global.Action_Summom:
                foreach (Card item in cards1)
                {
                    yield return StartCoroutine(OnSummom(item, self, (int)vs[1] == 1, null, false));
                }
                break;

            case Global.Action_AddHand:
                if ((int)vs[1] == 3)
                {
                    if (cards1 != null)
                    {
                        foreach (var item in cards1)
                        {
                            yield return StartCoroutine(OnAddHand(item, self));
                        }
                    }
                    if (cards2 != null)
                    {
                        foreach (var item in cards2)
                        {
                            yield return StartCoroutine(OnAddHand(item, !self));
                        }
                    }
                }
                else
                {
                    bool toself = (int)vs[1] == 1 ? self : !self;
                    foreach (Card item in cards1)
                    {
                        yield return StartCoroutine(OnAddHand(item, toself));
                    }
                }
                break;

            case Global.Action_ChangeOurs:
                if (cards1 != null)
                {
                    foreach (Card item in cards1)
                    {
                        yield return StartCoroutine(OnAddHand(item, !self));
                    }
                }
                if (cards2 != null)
                {
                    foreach (Card item in cards2)
                    {
                        yield return StartCoroutine(OnAddHand(item, self));
                    }
                }
                break;

            case Global.Action_ChangeCardState:
                foreach (Card item in cards1)
                {
                    yield return StartCoroutine(OnChangeCardState((CardCombat)item, (int)vs[1] == 1));
                }

                if (cards2 != null)
                {
                    foreach (Card item in cards2)
                    {
                        yield return StartCoroutine(OnChangeCardState((CardCombat)item, (int)vs[1] == 1));
                    }
                }

                break;

            case Global.Action_JinGu:
                foreach (Card item in cards1)
                {
                    // End value Round + LastRound, or 1 when that sum is zero or less. Example:
                    // round 4 with LastRound 2 gives 6; round 1 with LastRound -3 gives 1.
                    yield return StartCoroutine(OnJinGu(item, (SmartInt)(Round + card.cardData.LastRound) > 0 ? (SmartInt)(Round + card.cardData.LastRound) : 1));
                }
                break;

            case Global.Action_XiaoGuoFanZhuan:
                yield return StartCoroutine(OnFanZhuan(card, (SmartInt)(Round + card.cardData.LastRound) > 0 ? (SmartInt)(Round + card.cardData.LastRound) : 1, self));
                break;

            case Global.Action_ShangHaiFanTan:
                yield return StartCoroutine(OnFanTan(card, (SmartInt)(Round + card.cardData.LastRound) > 0 ? (SmartInt)(Round + card.cardData.LastRound) : 1, self));
                break;
            case Global.Action_ShangHaiGongXiang:
                yield return StartCoroutine(OnGongXiang(card, (SmartInt)(Round + card.cardData.LastRound) > 0 ? (SmartInt)(Round + card.cardData.LastRound) : 1, self));
                break;
            case Global.Action_HunLuan:
                foreach (var item in cards1)
                {
                    yield return StartCoroutine(OnHunLuan(item, (SmartInt)(Round + card.cardData.LastRound) > 0 ? (SmartInt)(Round + card.cardData.LastRound) : 1));
                }

                if (cards2 != null)
                {
                    foreach (var item in cards2)
                    {
                        yield return StartCoroutine(OnHunLuan(item, (SmartInt)(Round + card.cardData.LastRound) > 0 ? (SmartInt)(Round + card.cardData.LastRound) : 1));
                    }
                }
                break;
            case Global.Action_GongFangZhuanHuan:
                foreach (var item in cards1)
                {
                    yield return StartCoroutine(OnTransformAtkAndDef(item, (SmartInt)(Round + card.cardData.LastRound) > 0 ? (SmartInt)(Round + card.cardData.LastRound) : 1));
                }

                if (cards2 != null)
                {
                    foreach (var item in cards2)
                    {
                        yield return StartCoroutine(OnTransformAtkAndDef(item, (SmartInt)(Round + card.cardData.LastRound) > 0 ? (SmartInt)(Round + card.cardData.LastRound) : 1));
                    }
                }
                break;

            case Global.Action_TouZhenYingBi:
                yield return StartCoroutine(OnTouZhenYingBi(card));
                break;

            case Global.Action_TouZhenShaiZi:
                yield return StartCoroutine(OnTouZhenShaiZi(card));
                break;

            case Global.Action_LookSelf:
                // Look only shows the cards to a player on its own manual turn.
                if (Self && !Auto)
                {
                    yield return StartCoroutine(Window<CardSelectWnd>.instance.Look(cards1));
                    if (cards2.Count > 0)
                    {
                        yield return StartCoroutine(Window<CardSelectWnd>.instance.Look(cards2));
                    }
                }
                break;

            case Global.Action_XiQuShengMing:
                foreach (var item in cards1)
                {
                    // Uses the target card's own LastRound rather than the effect card's.
                    yield return StartCoroutine(OnXiXue(item, (SmartInt)(Round + item.cardData.LastRound) > 0 ? (SmartInt)(Round + item.cardData.LastRound) : 1, self));
                }
                break;

            case Global.Action_WuFaShiYong:
                {
                    // vs[4] names the player: Global.Action_Enemy puts the buffer on the opponent,
                    // Target.OurLife on the owner, and anything else opens an error message.
                    if ((int)vs[4] == Global.Action_Enemy)
                    {
                        yield return StartCoroutine(OnCantUse(card, (SmartInt)(Round + card.cardData.LastRound) > 0 ? (SmartInt)(Round + card.cardData.LastRound) : 1, vs[1], !self));
                    }
                    else if ((int)vs[4] == (int)Target.OurLife)
                    {
                        yield return StartCoroutine(OnCantUse(card, (SmartInt)(Round + card.cardData.LastRound) > 0 ? (SmartInt)(Round + card.cardData.LastRound) : 1, vs[1], self));
                    }
                    else
                    {
                        Window<SystemInfoWnd>.instance.Open("CantUserBuffer Error.");
                    }
                }
                break;

            case Global.Action_CannalBufferByCard:
                {
                    foreach (var item in cards1)
                    {
                        yield return StartCoroutine(OnCannalBufferByCard(item, vs[1]));
                    }
                }
                break;
            case Global.Action_CannalBufferByPlayer:
                {
                    // vs[4] picks the player: Target.OurLife means the effect owner and any other
                    // value means the opponent.
                    SmartInt playerTarget = vs[4];
                    if ((int)playerTarget == (int)Target.OurLife)
                    {
                        yield return StartCoroutine(OnCannalBufferByPlayer(card, vs[1], self));
                    }
                    else
                    {
                        yield return StartCoroutine(OnCannalBufferByPlayer(card, vs[1], !self));
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Whether a monster skill's list can run now. An empty list passes. A summon fails with 5 or
    /// more combat cards on the turn side; life changes pass; lists shorter than 5 show an error
    /// and fail; lists of 5 to 7 entries pass. Longer lists look up filtered candidates: a negative
    /// vs[7] needs at least that many, and any other value needs at least one.
    /// </summary>
    bool CheckTargetCanUse(Card card, List<SmartInt> vs, bool self)
    {
        if (vs.Count > 0)
        {
            if ((int)vs[0] == Global.Action_Summom)
            {
                if (Self)
                {
                    if (selfHandController.GetCombatCardCount() >= 5)
                    {
                        return false;
                    }
                }
                else
                {
                    if (otherHandController.GetCombatCardCount() >= 5)
                    {
                        return false;
                    }
                }
            }
            if ((int)vs[0] == Global.Action_ChangeLife)
            {
                return true;
            }

            if (vs.Count >= 5)
            {
                if (vs.Count > 5)
                {
                    CardsByTargetClass cardsByTarget = GetCardsByTarget(vs[4], card, self);
                    List<Card> selectcards = cardsByTarget.cards1;
                    if (vs.Count > 9)
                    {
                        selectcards = CardsFilter(card, selectcards, vs[8], vs[9]);
                    }
                    if (vs.Count > 11)
                    {
                        selectcards = CardsFilter(card, selectcards, vs[10], vs[11]);
                    }
                    int count = selectcards.Count;
                    if (vs.Count > 7)
                    {
                        if ((int)vs[7] < 0)
                        {
                            int num = (int)Mathf.Abs(vs[7]);
                            if (num > count)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (count <= 0)
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                Window<SystemInfoWnd>.instance.Open("this card vs error, ID is " + card.cardDto.i);
                return false;
            }
            return true;
        }
        return true;
    }

    /// <summary>
    /// Same rules as CheckTargetCanUse, with the side taken from the card's owner.
    /// </summary>
    bool CheckMagicCanUse(Card card, List<SmartInt> vs)
    {
        bool our = card.GetOur();
        if (vs.Count > 0)
        {
            if ((int)vs[0] == Global.Action_Summom)
            {
                if (Self)
                {
                    if (selfHandController.GetCombatCardCount() >= 5)
                    {
                        return false;
                    }
                }
                else
                {
                    if (otherHandController.GetCombatCardCount() >= 5)
                    {
                        return false;
                    }
                }
            }
            if ((int)vs[0] == Global.Action_ChangeLife)
            {
                return true;
            }

            if (vs.Count >= 5)
            {
                if (vs.Count > 5)
                {
                    CardsByTargetClass cardsByTarget = GetCardsByTarget(vs[4], card, our);
                    List<Card> selectcards = cardsByTarget.cards1;
                    if (vs.Count > 9)
                    {
                        selectcards = CardsFilter(card, selectcards, vs[8], vs[9]);
                    }
                    if (vs.Count > 11)
                    {
                        selectcards = CardsFilter(card, selectcards, vs[10], vs[11]);
                    }
                    int count = selectcards.Count;
                    if (vs.Count > 7)
                    {
                        if ((int)vs[7] < 0)
                        {
                            int num = (int)Mathf.Abs(vs[7]);
                            if (num > count)
                            {
                                return false;
                            }
                        }
                        else
                        {
                            if (count <= 0)
                            {
                                return false;
                            }
                        }
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                Window<SystemInfoWnd>.instance.Open("this card vs error, ID is " + card.cardDto.i);
                return false;
            }
            return true;
        }
        return true;
    }

    /// <summary>
    /// Trap version of the checks. Life changes and Cannal pass; a summon fails with 5 or more
    /// combat cards on the turn side; a target code of 55 passes without a count check. Otherwise
    /// candidates are looked up with our false, and only a negative vs[7] is enforced as a minimum.
    /// </summary>
    bool CheckTrapCanUse(Card card, List<SmartInt> vs)
    {
        if (vs.Count > 0)
        {
            if ((int)vs[0] == Global.Action_ChangeLife || (int)vs[0] == Global.Action_Cannal)
            {
                return true;
            }
            if ((int)vs[0] == Global.Action_Summom)
            {
                if (Self)
                {
                    if (selfHandController.GetCombatCardCount() >= 5)
                    {
                        return false;
                    }
                }
                else
                {
                    if (otherHandController.GetCombatCardCount() >= 5)
                    {
                        return false;
                    }
                }
            }
            else if (vs.Count >= 5)
            {
                if ((int)vs[4] == 55)
                {
                    return true;
                }

                CardsByTargetClass cardsByTarget = GetCardsByTarget(vs[4], card, false);
                List<Card> selectcards = cardsByTarget.cards1;
                if (vs.Count > 9)
                {
                    selectcards = CardsFilter(card, selectcards, vs[8], vs[9]);
                }
                if (vs.Count > 11)
                {
                    selectcards = CardsFilter(card, selectcards, vs[10], vs[11]);
                }

                if (vs.Count > 7)
                {
                    if (vs[7] < 0)
                    {
                        SmartInt num = (SmartInt)Mathf.Abs(vs[7]);
                        if (selectcards.Count < num)
                        {
                            return false;
                        }
                    }
                }
            }
            else
            {
                Window<SystemInfoWnd>.instance.Open("this card vs error, ID is " + card.cardDto.i);
                return false;
            }
            return true;
        }
        return true;
    }

    delegate void CheckTrapDelegate(bool pass, bool priority, Card trapcard);
    /// <summary>
    /// Finds the first trap of the side not on turn that answers the action in vs, and reports it
    /// through callback; it does not fire the trap. A trap matches when cs[0] equals vs[0], cs[4]
    /// accepts the target (16 needs a target at or above Global.SelfPlayer, 6 a target below it,
    /// any other value an exact match), and the star or type conditions in cs[5] to cs[8] hold.
    /// </summary>
    IEnumerator CheckTrap(List<SmartInt> vs, Card targetCard, CheckTrapDelegate callback)
    {
        bool our = !Self;

        HandController controller = GetController(our);

        // The action's target code is taken from vs[1] as that controller sees it.
        SmartInt target = controller.GetThisCardTarget(vs[1]);

        int action = (int)vs[0];

        Debug.Log("CheckTrap target:" + target);

        Card card = null;

        foreach (Card item in controller.trap.Cards)
        {
            if (IntoCemeteryCards.Exists(obj => obj.cardDto.s == item.cardDto.s))// 如果是墓地的特殊能力需要靠后执行检查陷阱
            {
                continue;
            }

            int trapAction = (int)item.cardData.cs[0];
            if (item.cardData.Type == Global.CardTrapType && item.cardData.cs.Count > 0 && trapAction == action)
            {
                bool sure = true;
                if (item.cardData.cs.Count >= 5)
                {
                    if ((int)item.cardData.cs[4] == 16)
                    {
                        if (target < Global.SelfPlayer)
                        {
                            sure = false;
                        }
                    }
                    else if ((int)item.cardData.cs[4] == 6)
                    {
                        if (target >= Global.SelfPlayer)
                        {
                            sure = false;
                        }
                    }
                    else if (item.cardData.cs[4] != target)
                    {
                        sure = false;
                    }
                }

                if (item.cardData.cs.Count >= 7)
                {
                    int cs5 = (int)item.cardData.cs[5];
                    int cs6 = (int)item.cardData.cs[6];
                    if (cs5 == (int)Target.SelfStar)
                    {
                        if (cs6 >= 0)
                        {
                            sure = item.cardData.Star == cs6;
                        }
                        else
                        {
                            sure = (item.cardData.Star <= Mathf.Abs(cs6));
                        }
                    }
                    else if (cs5 == (int)Target.SelfType)
                    {
                        if (targetCard != null && cs6 != targetCard.cardData.Type)
                        {
                            sure = false;
                        }
                    }
                }
                if (item.cardData.cs.Count >= 9)
                {
                    int cs7 = (int)item.cardData.cs[7];
                    int cs8 = (int)item.cardData.cs[8];
                    if (cs7 == (int)Target.SelfStar)
                    {
                        if (cs8 >= 0)
                        {
                            sure = item.cardData.Star == cs8;
                        }
                        else
                        {
                            sure = (item.cardData.Star <= Mathf.Abs(cs8));
                        }
                    }
                    else if (cs7 == (int)Target.SelfType)
                    {
                        if (targetCard != null && cs8 != targetCard.cardData.Type)
                        {
                            sure = false;
                        }
                    }
                }
                if (!sure)
                    continue;

                Debug.Log("find success trapv:" + trapAction + " vs[0]:" + action);
                card = item;
                break;
            }
        }

        // A matching trap whose own effect lists cannot run now is dropped.
        if (card != null)
        {
            bool canUse = CheckTrapCanUse(card, card.cardData.vs) && CheckTrapCanUse(card, card.cardData.rs) && CheckTrapCanUse(card, card.cardData.rs2);
            if (!canUse)
            {
                card = null;
            }
        }

        // By default the action goes ahead and any trap fires after it. For IntoTrap the order
        // comes from cs[1], and for a life-change trap from cs[2]; a value of 1 fires the trap
        // first. A trap whose rs[0] is Global.Action_Cannal blocks the action. Callers fire the
        // trap first when priority is false, run the action when pass is true, and fire the trap
        // afterwards when priority is true.
        bool trap_pass = true;
        bool trap_priority = true;
        if (card != null && action == Global.Action_IntoTrap)
        {
            int order = (int)card.cardData.cs[1];
            if (order == 1)
            {
                trap_priority = false;
            }
            else
            {
                trap_priority = true;
            }

            if ((int)card.cardData.rs[0] == Global.Action_Cannal)
            {
                trap_pass = false;
            }
        }
        else if (card != null && (int)card.cardData.rs[0] == Global.Action_Cannal)
        {
            trap_pass = false;
        }
        else if (card != null && (int)card.cardData.rs[0] == Global.Action_ChangeLife)
        {
            int order = (int)card.cardData.cs[2];
            if (order == 1)
            {
                trap_priority = false;
            }
            else
            {
                trap_priority = true;
            }
        }

        callback(trap_pass, trap_priority, card);
        yield break;
    }

    /// <summary>
    /// Lets a monster card react to an action that involves it. The card's own cs list is matched
    /// against run in the same way CheckTrap matches traps. When it matches and its lists can run,
    /// the card's vs, rs and rs2 run as in OnUseMagic, with no further trap checks. Non-monster
    /// cards and empty lists return at once.
    /// </summary>
    IEnumerator CheckMonsterSkill(ActionRunDto run, Card item)
    {
        if (item == null || item.cardDto == null || item.cardData == null || item.cardData.Type > Global.CardMonsterType || item.cardData.cs == null || item.cardData.cs.Count <= 0 || run.vs.Count <= 0)
        {
            yield break;
        }
        bool our = item.GetOur();

        HandController control = GetController(our);


        SmartInt target = control.GetThisCardTarget(run.vs[1]);

        int action = (int)run.vs[0];

        Debug.Log("CheckTrap target:" + target);

        Card card = null;

        int trapAction = (int)item.cardData.cs[0];

        if (trapAction == action)
        {
            bool sure = true;
            if (item.cardData.cs.Count >= 5)
            {
                if ((int)item.cardData.cs[4] == 16)
                {
                    if (target < Global.SelfPlayer)
                    {
                        sure = false;
                    }
                }
                else if ((int)item.cardData.cs[4] == 6)
                {
                    if (target >= Global.SelfPlayer)
                    {
                        sure = false;
                    }
                }
                else if (item.cardData.cs[4] != target)
                {
                    sure = false;
                }
            }

            if (item.cardData.cs.Count >= 7)
            {
                int cs5 = (int)item.cardData.cs[5];
                int cs6 = (int)item.cardData.cs[6];
                if (cs5 == (int)Target.SelfStar)
                {
                    if (cs6 >= 0)
                    {
                        sure = item.cardData.Star == cs6;
                    }
                    else
                    {
                        sure = (item.cardData.Star <= Mathf.Abs(cs6));
                    }
                }
                else if (cs5 == (int)Target.SelfType)
                {
                    if (item != null && cs6 != item.cardData.Type)
                    {
                        sure = false;
                    }
                }
            }

            if (item.cardData.cs.Count >= 9)
            {
                int cs7 = (int)item.cardData.cs[7];
                int cs8 = (int)item.cardData.cs[8];
                if (cs7 == (int)Target.SelfStar)
                {
                    if (cs8 >= 0)
                    {
                        sure = item.cardData.Star == cs8;
                    }
                    else
                    {
                        sure = (item.cardData.Star <= Mathf.Abs(cs8));
                    }
                }
                else if (cs7 == (int)Target.SelfType)
                {
                    if (item != null && cs8 != item.cardData.Type)
                    {
                        sure = false;
                    }
                }
            }

            if (!sure)
                yield break;

            Debug.Log("find success trapv:" + trapAction + " vs[0]:" + action);
            card = item;
            if (card != null)
            {
                bool canUse = CheckTargetCanUse(card, card.cardData.vs, our) && CheckTargetCanUse(card, card.cardData.rs, our) && CheckTargetCanUse(card, card.cardData.rs2, our);
                if (canUse)
                {
                    if (card != null && card.transform != null)
                    {
                        TexturePlay.Play(25, card.transform.position);
                    }
                    yield return new WaitForSeconds(0.5f);

                    bool issuccess = true;
                    if (card.cardData.vs != null && card.cardData.vs.Count > 0)
                    {
                        yield return StartCoroutine(ActionExecute(card, card.cardData.vs, run, our, false, true, (success) =>
                        {
                            issuccess = success;
                        }));
                    }

                    if (issuccess)
                    {
                        if (CoinValue == 1)
                        {
                            yield return StartCoroutine(ActionExecute(card, card.cardData.rs, run, our, false, true));
                        }
                        else if (CoinValue == 2)
                        {
                            yield return StartCoroutine(ActionExecute(card, card.cardData.rs2, run, our, false, true));
                        }
                        else
                        {
                            yield return StartCoroutine(ActionExecute(card, card.cardData.rs, run, our, false, true));
                            if (card.cardData.rs2 != null && card.cardData.rs2.Count > 0)
                            {
                                yield return StartCoroutine(ActionExecute(card, card.cardData.rs2, run, our, false, true));
                            }
                        }
                    }
                }
            }
        }
        yield break;
    }

    /// <summary>
    /// Counts cards1 only; cards2 is ignored.
    /// </summary>
    int GetTargetCount(SmartInt target, Card exceptCard, bool our)
    {
        CardsByTargetClass cardsByTarget = GetCardsByTarget(target, exceptCard, our);
        return cardsByTarget.cards1.Count;
    }

    /// <summary>
    /// Collects candidate cards for a target area. Enemy* and Our* codes read one area of the other
    /// side or of the owner's side. DoubleGroup and DoubleOur gather the deck, hand, combat cards
    /// and cemetery of one side into cards1. DoubleCard* codes put the owner's cards in cards1 and
    /// the other side's in cards2.
    /// </summary>
    CardsByTargetClass GetCardsByTarget(SmartInt target, Card exceptCard, bool our)
    {
        CardsByTargetClass result = new CardsByTargetClass();
        result.cards1 = new List<Card>();
        result.cards2 = new List<Card>();

        switch ((int)target)
        {
            case (int)Target.EnemyCardGroup:
                foreach (Card item in GetController(!our).cardGroupPoint.Cards)
                {
                    result.cards1.Add(item);
                }
                break;

            case (int)Target.OurCardGroup:
                foreach (Card item in GetController(our).cardGroupPoint.Cards)
                {
                    result.cards1.Add(item);
                }
                break;

            case (int)Target.EnemyHand:
                foreach (CardHand item in GetController(!our).CardHandList)
                {
                    result.cards1.Add(item);
                }
                break;

            case (int)Target.OurHand:
                foreach (CardHand item in GetController(our).CardHandList)
                {
                    result.cards1.Add(item);
                }
                break;

            case (int)Target.EnemyCombat:
                foreach (CardCombat item in GetController(!our).AllCardCombat)
                {
                    result.cards1.Add(item);
                }
                break;

            case (int)Target.OurCombat:
                foreach (CardCombat item in GetController(our).AllCardCombat)
                {
                    result.cards1.Add(item);
                }
                break;

            case (int)Target.EnemyCemetery:
                foreach (Card item in GetController(!our).cemetery.Cards)
                {
                    result.cards1.Add(item);
                }
                break;

            case (int)Target.OurCemetery:
                foreach (Card item in GetController(our).cemetery.Cards)
                {
                    result.cards1.Add(item);
                }
                break;

            case (int)Target.DoubleGroup:
                foreach (Card item in GetController(!our).cardGroupPoint.Cards)
                {
                    result.cards1.Add(item);
                }
                foreach (CardHand item in GetController(!our).CardHandList)
                {
                    result.cards1.Add(item);
                }
                foreach (CardCombat item in GetController(!our).AllCardCombat)
                {
                    result.cards1.Add(item);
                }
                foreach (Card item in GetController(!our).cemetery.Cards)
                {
                    result.cards1.Add(item);
                }
                break;

            case (int)Target.DoubleOur:
                foreach (Card item in GetController(our).cardGroupPoint.Cards)
                {
                    result.cards1.Add(item);
                }
                foreach (CardHand item in GetController(our).CardHandList)
                {
                    result.cards1.Add(item);
                }
                foreach (CardCombat item in GetController(our).AllCardCombat)
                {
                    result.cards1.Add(item);
                }
                foreach (Card item in GetController(our).cemetery.Cards)
                {
                    result.cards1.Add(item);
                }
                break;

            case (int)Target.DoubleCardGroup:
                foreach (Card item in GetController(our).cardGroupPoint.Cards)
                {
                    result.cards1.Add(item);
                }
                foreach (Card item in GetController(!our).cardGroupPoint.Cards)
                {
                    result.cards2.Add(item);
                }
                break;
            case (int)Target.DoubleCardHand:
                foreach (CardHand item in GetController(our).CardHandList)
                {
                    result.cards1.Add(item);
                }
                foreach (CardHand item in GetController(!our).CardHandList)
                {
                    result.cards2.Add(item);
                }
                break;
            case (int)Target.DoubleCardCombat:
                foreach (CardCombat item in GetController(our).AllCardCombat)
                {
                    result.cards1.Add(item);
                }
                foreach (CardCombat item in GetController(!our).AllCardCombat)
                {
                    result.cards2.Add(item);
                }
                break;
            case (int)Target.DoubleCemetery:
                foreach (Card item in GetController(our).cemetery.Cards)
                {
                    result.cards1.Add(item);
                }
                foreach (Card item in GetController(!our).cemetery.Cards)
                {
                    result.cards2.Add(item);
                }
                break;

            case (int)Target.Self:
                // Self returns before the removal step below, so the card itself stays
                // selectable; every other area excludes the card using the effect. Unknown codes
                // return empty lists.
                result.cards1.Add(exceptCard);
                return result;

            case (int)Target.LookOurCard:
                if (attackCard != null && attackCard.gameObject != null)
                {
                    result.cards1.Add(attackCard);
                }
                break;

            case (int)Target.LookEnemyCard:
                if (defCard != null && defCard.gameObject != null)
                {
                    result.cards1.Add(defCard);
                }
                break;

            case (int)Target.EnemyTrap:
                foreach (Card item in GetController(!our).trap.Cards)
                {
                    result.cards1.Add(item);
                }
                break;

            default:
                return result;
        }

        // Only cards1 is filtered by cardDto.s, so in single-side areas the effect's own card is
        // left out, but it can still appear in cards2.
        result.cards1.RemoveAll(obj => obj.cardDto.s == exceptCard.cardDto.s);

        return result;
    }

    /// <summary>
    /// SelfStar: a filter of 0 or more keeps that exact star, and a negative filter keeps stars up
    /// to its absolute value, e.g. -4 keeps 4 stars or less. SelfType: Target.All keeps types up to
    /// that value, and any other value keeps the exact type. Any other filter kind shows an error
    /// and returns the list unchanged.
    /// </summary>
    List<Card> CardsFilter(Card card, List<Card> cards, SmartInt target, SmartInt filter)
    {
        if ((int)target == (int)Target.SelfStar)
        {
            if (filter >= 0)
            {
                return cards.FindAll(obj => obj.cardData.Star == filter);
            }
            else
            {
                return cards.FindAll(obj => obj.cardData.Star <= Mathf.Abs(filter));
            }
        }
        if ((int)target == (int)Target.SelfType)
        {
            if ((int)filter == (int)Target.All)
            {
                return cards.FindAll(obj => obj.cardData.Type <= filter);
            }
            else
            {
                return cards.FindAll(obj => obj.cardData.Type == filter);
            }
        }
        Window<SystemInfoWnd>.instance.Open("CardsFilter Sorry! ni zuo bi - - ,CardID : " + card.cardData.ID);
        return cards;
    }

    /// <summary>
    /// Plays the combat-start tip animation; ShowDrawCardTips below plays the draw tip on the same
    /// object.
    /// </summary>
    void ShowCombatTips()
    {
        tips.animation.Play(Global.CombatTipsAnimationClipName_Kaizhan);
    }

    void ShowDrawCardTips()
    {
        tips.animation.Play(Global.CombatTipsAnimationClipName_Drawcard);
    }

    void ButtonTween(GameObject overlay, bool direction)
    {
        // overlay sits on the button. Passing true shrinks and hides it and re-enables the
        // parent collider; passing false grows it back and disables the collider once the tween
        // ends.
        direction = !direction;

        if (direction)
        {
            overlay.SetActive(direction);
            overlay.transform.localScale = new Vector3(0.01f, 0.01f, 1);
            iTween.ScaleTo(overlay, Vector3.one, 0.5f);
        }
        else
        {
            overlay.transform.parent.collider.enabled = !direction;
            overlay.transform.localScale = Vector3.one;
            iTween.ScaleTo(overlay, new Vector3(0.01f, 0.01f, 1), 0.5f);
        }

        StartCoroutine(LaterButtonTween(overlay, direction));
    }

    /// <summary>
    /// Completes ButtonTween once the 0.5-second tween is over: when the overlay was growing back,
    /// the button's collider is switched off; when it was shrinking, the overlay is deactivated.
    /// </summary>
    IEnumerator LaterButtonTween(GameObject overlay, bool direction)
    {
        yield return new WaitForSeconds(0.5f);
        if (direction)
        {
            overlay.transform.parent.collider.enabled = !direction;
        }
        else
        {
            overlay.SetActive(direction);
        }
    }

    void Active(Transform trans, bool active)
    {
        trans.gameObject.SetActive(active);
    }

    /// <summary>
    /// The player's begin-combat input. It is refused in Auto, on the opponent's turn, and while
    /// combat, magic or a summon is running. CombatIng is set before the attacks start, so repeated
    /// clicks are ignored.
    /// </summary>
    void OnClickCombatBegin()
    {
        if (Auto || !Self || CombatIng || MagicIng || SummonIng)
        {
            return;
        }

        CombatIng = true;
        MonoBehaviour.print("ButtonTween");
        ButtonTween(button_beginCombat, false);
        StartCoroutine(IntoCombatLink());
    }

    /// <summary>
    /// Turns on Auto during this client's turn when EMasonry is above zero. It clears the hand
    /// highlights, hides both buttons and lets CheckAuto start the AI if nothing else is running.
    /// </summary>
    void OnClickAuto()
    {
        if (UserInfoManager.instance.userInfo.EMasonry <= 0)
        {
            return;
        }

        if (Auto || !Self)
        {
            return;
        }

        Auto = true;

        foreach (CardHand cardhand in selfHandController.CardHandList)
        {
            cardhand.CanSummonEffect(false);
            cardhand.CanMagicEffect(false);
        }

        ButtonTween(button_beginCombat, false);
        ButtonTween(button_autoCombat, false);
        CheckAuto();
    }

    IEnumerator AutoCombatTipsCannel()
    {
        yield return new WaitForSeconds(2);
        UIHelper.TweenPlay(go_autocombat_tips, AnimationOrTween.Direction.Forward);
    }

    /// <summary>
    /// Shows the auto-combat tip by playing its tween in reverse, then plays it forward again two
    /// seconds later.
    /// </summary>
    void OnClickShowTips()
    {
        UIHelper.TweenPlay(go_autocombat_tips, AnimationOrTween.Direction.Reverse);
        StartCoroutine(AutoCombatTipsCannel());
    }
}
