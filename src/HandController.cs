using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One side of a fight: deck, hand, five field slots, trap area, cemetery, life and the player's
/// buffers. A card that moves to another area is rebuilt as that area's kind of card from the same
/// dto, so it keeps its serial wherever it goes.
/// </summary>
public class HandController : MonoBehaviour
{
    public CardGroupPoint cardGroupPoint;

    public CardPoint drawCardPoint;

    public CardPoint trap;

    public Cemetery cemetery;

    public FilledEffect filled_hp;

    public UISprite sprite_head;

    /// <summary>
    /// Lays out the hand; hand cards are named 000, 001, ... in hand order.
    /// </summary>
    public UIGrid grid_hand;

    /// <summary>
    /// The five field slots, CardSlot1 to CardSlot5.
    /// </summary>
    public Transform[] cardSlots;

    List<CardHand> mCardHandList = new List<CardHand>();

    CardCombat[] mCardCambats = new CardCombat[5];

    List<CardBuffer> mBuffers = new List<CardBuffer>();

    SmartInt mLife = 0;

    /// <summary>
    /// True for the local player's side.
    /// </summary>
    public bool IsUser
    {
        get
        {
            return Window<CombatWnd>.instance.selfHandController == this;
        }
    }

    public List<CardHand> CardHandList
    {
        get
        {
            // Destroyed cards compare equal to null in Unity, so they are pruned first. The live
            // list is handed out; CombatWnd sorts it in place.
            mCardHandList.RemoveAll((obj) =>
            {
                return obj == null || obj.gameObject == null;
            }
            );

            return mCardHandList;
        }
    }

    /// <summary>
    /// The field slots; a free slot is null.
    /// </summary>
    public CardCombat[] CardCambats
    {
        get { return mCardCambats; }
    }

    /// <summary>
    /// The monsters on the field in slot order, as a new list.
    /// </summary>
    public List<CardCombat> AllCardCombat
    {
        get
        {
            List<CardCombat> list = new List<CardCombat>();
            foreach (CardCombat item in mCardCambats)
            {
                if (item != null)
                {
                    list.Add(item);
                }
            }
            return list;
        }
    }

    public List<CardBuffer> buffers
    {
        get { return mBuffers; }
    }

    /// <summary>
    /// Life, deck and cemetery of the player.
    /// </summary>
    public void InitPlayerData(PlayerDto dto)
    {
        mLife = dto.Hp;
        filled_hp.Init(mLife, mLife);
        cardGroupPoint.Init(dto.CardGroup, this);
        cemetery.Init(this);
    }

    public int GetLife()
    {
        return mLife;
    }

    /// <summary>
    /// Adds life, negative for damage, and shows it on the gauge.
    /// </summary>
    public void ChangeHp(Card card, SmartInt life)
    {
        mLife += life;
        filled_hp.Add(life);
    }

    public List<Card> GetAllCardCombat()
    {
        return new List<Card>(AllCardCombat);
    }

    public int GetCombatCardCount()
    {
        return AllCardCombat.Count;
    }

    /// <summary>
    /// Index of the first free field slot, or -1 when all are taken.
    /// </summary>
    public int GetNoneCambatCard()
    {
        for (int i = 0; i < mCardCambats.Length; i++)
        {
            if (mCardCambats[i] == null)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// A target code as CombatWnd writes it (our codes are the local player's) seen from this
    /// side: the other side swaps our and enemy codes, which are SelfPlayerOffset apart.
    /// </summary>
    public SmartInt GetThisCardTarget(SmartInt target)
    {
        if (IsUser)
        {
            return target;
        }
        return target >= Global.SelfPlayer ? target - Global.SelfPlayerOffset : target + Global.SelfPlayerOffset;
    }

    /// <summary>
    /// Draws the cards with these serials from the deck into the hand, one after the other.
    /// </summary>
    public IEnumerator IDrawCards(List<SmartInt> cards)
    {
        if (cards == null)
        {
            yield break;
        }
        foreach (SmartInt sn in cards)
        {
            Card card = cardGroupPoint.Get(sn);
            if (card != null)
            {
                yield return StartCoroutine(AddHand(card));
            }
        }
    }

    /// <summary>
    /// Takes a card from wherever it is into this hand. The enemy's hand cards are face down.
    /// </summary>
    public IEnumerator AddHand(Card card)
    {
        CardHand hand = Card.Create<CardHand>(card.cardDto, IsUser ? Target.OurHand : Target.EnemyHand);
        MoveTo(hand, card, grid_hand.transform);
        hand.Show(IsUser);
        mCardHandList.Add(hand);
        UpdateHandPosition();
        yield return new WaitForSeconds(0.3f);
    }

    /// <summary>
    /// Puts the card on the first free field slot, in attack (combatState) or face-down defence,
    /// and makes it CombatManager.currentCardCombat. normal is false for a summon by a card effect;
    /// the card is placed the same way.
    /// </summary>
    public IEnumerator Summon(Card card, bool combatState, bool normal)
    {
        int index = GetNoneCambatCard();
        if (index < 0)
        {
            yield break;
        }
        CardCombat combatCard = Card.Create<CardCombat>(card.cardDto, IsUser ? Target.OurCombat : Target.EnemyCombat);
        MoveTo(combatCard, card, cardSlots[index]);
        mCardCambats[index] = combatCard;
        combatCard.InitCombatState(combatState);
        CombatManager.instance.currentCardCombat = combatCard;
        UpdateHandPosition();
        TweenPosition.Begin(combatCard.gameObject, 0.5f, Vector3.zero);
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Sets a trap card face down in the trap area.
    /// </summary>
    public IEnumerator IntoTrap(Card card)
    {
        CardTrap trapCard = Card.Create<CardTrap>(card.cardDto, IsUser ? Target.OurTrap : Target.EnemyTrap);
        MoveTo(trapCard, card, trap.transform);
        trap.Cards.Add(trapCard);
        UpdateHandPosition();
        TweenPosition.Begin(trapCard.gameObject, 0.5f, Vector3.zero);
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// Shows a used magic card face up on drawCardPoint, where CombatWnd takes it with PopCard.
    /// </summary>
    public IEnumerator UseMagic(Card card)
    {
        CardShow shownCard = Card.Create<CardShow>(card.cardDto, card.MyTarget);
        MoveTo(shownCard, card, drawCardPoint.transform);
        drawCardPoint.Cards.Add(shownCard);
        UpdateHandPosition();
        TweenPosition.Begin(shownCard.gameObject, 0.5f, Vector3.zero);
        yield return new WaitForSeconds(0.5f);
    }

    /// <summary>
    /// The same for a trap that goes off: it leaves the trap area face up.
    /// </summary>
    public IEnumerator UseTarp(Card card)
    {
        yield return StartCoroutine(UseMagic(card));
    }

    /// <summary>
    /// Sends a card from anywhere on the table to this side's cemetery.
    /// </summary>
    public IEnumerator IntoCemetery(Card card)
    {
        if (card == null)
        {
            yield break;
        }
        Remove(card);
        yield return StartCoroutine(cemetery.IntoCemetery(card));
        UpdateHandPosition();
    }

    /// <summary>
    /// Names the hand cards 000, 001, ... in hand order and lays the hand out again.
    /// </summary>
    public void UpdateHandPosition()
    {
        List<CardHand> hands = CardHandList;
        for (int i = 0; i < hands.Count; i++)
        {
            hands[i].name = i.ToString("000");
        }
        grid_hand.repositionNow = true;
    }

    /// <summary>
    /// Puts newCard under parent where card is, and takes card off the table.
    /// </summary>
    void MoveTo(Card newCard, Card card, Transform parent)
    {
        Remove(card);
        newCard.transform.parent = parent;
        newCard.transform.localScale = Vector3.one;
        newCard.transform.position = card.transform.position;
        Destroy(card.gameObject);
    }

    /// <summary>
    /// Takes a card out of this side's hand, field slots and trap area.
    /// </summary>
    void Remove(Card card)
    {
        mCardHandList.Remove(card as CardHand);
        for (int i = 0; i < mCardCambats.Length; i++)
        {
            if (mCardCambats[i] == card)
            {
                mCardCambats[i] = null;
            }
        }
        trap.Cards.Remove(card);
    }

    #region buffer
    public bool ExistsBuffer(int id)
    {
        return mBuffers.Exists((obj) =>
        {
            return obj.ID == id;
        }
        );
    }

    public bool ExistsBuffer(int id, int value)
    {
        return mBuffers.Exists((obj) =>
        {
            return obj.ID == id && obj.ToValue == value;
        }
        );
    }

    /// <summary>
    /// Drops the buffers whose last round has passed, as Card.CheckBuffer does.
    /// </summary>
    public void CheckBuffer()
    {
        RemoveBuffers((obj) =>
        {
            return obj.ToRound < Window<CombatWnd>.instance.Round;
        }
        );
    }

    public void CannalBuffer(SmartInt id)
    {
        RemoveBuffers((obj) =>
        {
            return obj.ID == id;
        }
        );
    }

    /// <summary>
    /// val is a CantUseType: what the player cannot do until round.
    /// </summary>
    public void CantUserBuffer(SmartInt round, SmartInt val)
    {
        SetBuffer((int)ActionID.WuFaShiYong, val, round);
    }

    public void XiaoGuoFanZhuanBuffer(SmartInt round)
    {
        CardBuffer buffer = SetBuffer((int)ActionID.XiaoGuoFanZhuan, 0, round);
        if (buffer.EffectGo == null)
        {
            buffer.EffectGo = PutEffect(XiaoGuoFanZhuanEffect.Create());
        }
    }

    public void ShangHaiFanTanBuffer(SmartInt round)
    {
        CardBuffer buffer = SetBuffer((int)ActionID.ShangHaiFanTan, 0, round);
        if (buffer.EffectGo == null)
        {
            buffer.EffectGo = PutEffect(ShangHaiFanTanEffect.Create());
        }
    }

    public void ShangHaiGongXiangBuffer(SmartInt round)
    {
        CardBuffer buffer = SetBuffer((int)ActionID.ShangHaiGongXiang, 0, round);
        if (buffer.EffectGo == null)
        {
            buffer.EffectGo = PutEffect(ShangHaiGongXiangEffect.Create());
        }
    }

    /// <summary>
    /// Setting a buffer that is already on (same ID and value) only moves its last round, as
    /// Card.JinGu does.
    /// </summary>
    CardBuffer SetBuffer(SmartInt id, SmartInt value, SmartInt round)
    {
        CardBuffer buffer = mBuffers.Find((obj) =>
        {
            return obj.ID == id && obj.ToValue == value;
        }
        );

        if (buffer == null)
        {
            buffer = new CardBuffer();
            buffer.ID = id;
            buffer.ToValue = value;
            mBuffers.Add(buffer);
        }

        buffer.ToRound = round;
        return buffer;
    }

    /// <summary>
    /// A player buffer's effect is shown at the player's head.
    /// </summary>
    GameObject PutEffect(MonoBehaviour effect)
    {
        effect.transform.parent = transform;
        effect.transform.position = sprite_head.transform.position;
        effect.transform.localScale = Vector3.one;
        return effect.gameObject;
    }

    void RemoveBuffers(System.Predicate<CardBuffer> match)
    {
        foreach (CardBuffer buffer in mBuffers.FindAll(match))
        {
            if (buffer.EffectGo != null)
            {
                Destroy(buffer.EffectGo);
            }
        }
        mBuffers.RemoveAll(match);
    }
    #endregion
}
