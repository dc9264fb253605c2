/*
 * Reveals a list of reward cards one at a time, each first shown face down and turned over by a
 * click. Open resets the position and shows the first card. NextCard advances the index, looks up
 * the card data and starts INextCard, which fills the face, hides its labels and sets nextCard
 * once the card is in place. OnClick works in two steps: with nextCard set it starts the LookCard
 * flip, which sets lookCard once the face is showing; with lookCard set it moves to the next card
 * or, past the last one, calls Close, which runs the finish callback once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardRewardWnd : Window<CardRewardWnd>
{
    public delegate void FinishDelegate();
    /// <summary>
    /// Callback supplied by Open; Close calls it and then clears it, so it runs at most once per
    /// Open.
    /// </summary>
    FinishDelegate mFinishDelegate;
    public GameObject card;

    public GameObject cardBack;
    public Transform grid;
    public UILabel label_name;
    public UILabel label_atk;
    public UILabel label_def;
    public UILabel label_cost;
    public UISprite sprite_card;
    public UISprite sprite_kuang;
    public UISprite sprite_type;

    List<SmartInt> cards;
    /// <summary>
    /// Set by INextCard when the card is ready to flip and cleared by the click that starts the
    /// flip, so clicks during the slide or the flip do nothing.
    /// </summary>
    bool nextCard;
    /// <summary>
    /// Cleared after the first card and not set again by Open, so only the first card this window
    /// ever shows skips the slide-in animation.
    /// </summary>
    bool firstNext = true;
    /// <summary>
    /// index is reset by each Open, so every open starts at the first card.
    /// </summary>
    int index;

    /// <summary>
    /// Set by LookCard once the face is shown; a click with this set advances to the next card or
    /// closes.
    /// </summary>
    bool lookCard;

    public void Open(List<SmartInt> cardIds, FinishDelegate finishDelegate)
    {
        cards = cardIds;
        mFinishDelegate = finishDelegate;
        index = 0;
        NextCard(cards[index]);
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }

    void Close()
    {
        if (mFinishDelegate != null)
        {
            mFinishDelegate();
            mFinishDelegate = null;
        }
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);

    }

    void NextCard(SmartInt id)
    {
        cardBack.SetActive(true);
        sprite_card.gameObject.SetActive(false);
        // index is advanced here, before the coroutine runs, so OnClick can compare it with
        // cards.Count to tell whether another card remains.
        index++;
        CardData cardData = CardDataManager.Instance.GetNewItem(id);
        if (cardData != null)
        {
            StartCoroutine(INextCard(cardData));
        }
    }

    IEnumerator INextCard(CardData cardData)
    {
        label_name.text = cardData.Name;
        // Types up to CardMonsterType show attack and defence; everything above shares the layout
        // without them, and the two upper ranges differ only in their frame sprite.
        if (cardData.Type <= Global.CardMonsterType)
        {
            SetMonsterCardDisplay();
            // Example: a monster card with Star 4 places the star row at x = 5 + 3 * -5 = -10.
            grid.transform.localPosition = new Vector3(5 + (cardData.Star - 1) * -5, 140, 0);
            label_atk.text = string.Format(label_atk.cacheText, cardData.Atk);
            label_def.text = string.Format(label_def.cacheText, cardData.Def);
            sprite_kuang.spriteName = "Monster_kuang";
        }
        else if (cardData.Type <= Global.CardMagicType)
        {
            SetMagicTrapCardDisplay();
            // Example: Star 2 places the star row at x = -32 + 2 * -8 = -48.
            grid.transform.localPosition = new Vector3(-32 + cardData.Star * -8, 140, 0);
            sprite_kuang.spriteName = "magic_kuang";
        }
        else
        {
            SetMagicTrapCardDisplay();
            grid.transform.localPosition = new Vector3(-32 + cardData.Star * -8, 140, 0);
            sprite_kuang.spriteName = "xianjing_kuang";
        }
        for (int i = 0; i < grid.GetChildCount(); i++)
        {
            Transform star = grid.GetChild(i);
            star.gameObject.SetActive(false);
            // Shows the first Star children of the grid and hides the rest; with Star 3 and five
            // children, children 0 to 2 are shown.
            if (i < cardData.Star)
            {
                star.gameObject.SetActive(true);
            }
            else
            {
                star.gameObject.SetActive(false);
            }
        }
        label_cost.text = string.Format(label_cost.cacheText, cardData.Cost);

        // The labels stay hidden until LookCard turns the card, so the face text cannot be seen
        // while the back is up.
        label_name.enabled = false;
        label_atk.enabled = false;
        label_def.enabled = false;
        label_cost.enabled = false;

        cardData.SettingBig(sprite_card, sprite_kuang, sprite_type);

        if (!firstNext)
        {
            // The back is showing, so the same object appears to leave to the left and a new card
            // to arrive from x = 1000, taking 0.5 seconds each way.
            iTween.MoveTo(card, iTween.Hash("x", -1000, "time", 0.5f, "islocal", true));
            yield return new WaitForSeconds(0.5f);
            card.transform.localPosition = new Vector3(1000, 0, 0);
            iTween.MoveTo(card, iTween.Hash("x", 0, "time", 0.5f, "islocal", true));
            yield return new WaitForSeconds(0.5f);
        }
        firstNext = false;

        nextCard = true;
    }


    IEnumerator LookCard()
    {
        // The card turns toward 180 degrees and, 0.4 seconds in, starts back toward 0; the back is
        // swapped for the face 0.2 seconds into the return turn.
        iTween.RotateTo(card, iTween.Hash("y", 180, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(0.4f);
        iTween.RotateTo(card, iTween.Hash("y", 0, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.linear));
        yield return new WaitForSeconds(0.2f);
        cardBack.SetActive(false);
        lookCard = true;
        sprite_card.gameObject.SetActive(true);
        label_name.enabled = true;
        label_atk.enabled = true;
        label_def.enabled = true;
        label_cost.enabled = true;
    }

    void OnClick()
    {
        if (nextCard)
        {
            nextCard = false;
            StartCoroutine(LookCard());
        }
        else if (lookCard)
        {
            lookCard = false;
            // index already points past the shown card, so with three cards this is true only
            // after the third one has been revealed.
            if (index >= cards.Count)
            {
                Close();
            }
            else
            {
                NextCard(cards[index]);
            }
        }
    }

    void SetMonsterCardDisplay()
    {
        label_atk.gameObject.SetActive(true);
        label_def.gameObject.SetActive(true);
        sprite_type.gameObject.SetActive(true);
    }

    void SetMagicTrapCardDisplay()
    {
        label_atk.gameObject.SetActive(false);
        label_def.gameObject.SetActive(false);
        sprite_type.gameObject.SetActive(false);
    }
}
