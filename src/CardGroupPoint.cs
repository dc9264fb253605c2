/*
 * Holds one side's deck: the dtos and their matching hidden CardShow objects, parented under this
 * point. Get takes a card out by its s value, and Set returns a card with a short move back. Init
 * must run first, because target reads the controller.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardGroupPoint : MonoBehaviour {

    HandController mController = null;

    List<CardDto> mCardGroup = new List<CardDto>();
    List<Card> mCards = new List<Card>();

    Target target
    {
        get
        {
            return mController.IsUser ? Target.OurCardGroup : Target.EnemyCardGroup;
        }
    }


    public List<Card> Cards
    {
        get 
        {
            // The == null test uses Unity's overloaded equality, so cards whose objects were
            // destroyed are pruned before the list is returned.
            mCards.RemoveAll((obj) => 
            {
                return obj == null || obj.gameObject == null;
            }
            );

            return mCards; 
        }
    }


    public void Init(List<CardDto> cardGroup, HandController controller)
    {
        mController = controller;

        mCardGroup = cardGroup;

        foreach (var item in mCardGroup)
        {
            CardShow card = Card.Create<CardShow>(item, target);

            card.gameObject.name = item.s.ToString();

            card.transform.parent = transform;

            card.transform.localScale = Vector3.one;

            card.transform.localPosition = Vector3.zero;

            // Start runs only once the card is first active, and this callback then deactivates it
            // again after loading.
            card.OnLoadedDelegate = (go) =>
                {
                    go.gameObject.SetActive(false);
                };

            mCards.Add(card);

            card.gameObject.SetActive(false);

        }
    }

    /// <summary>
    /// When no dto or card matches, Find returns null and nothing is removed, so the result is
    /// null.
    /// </summary>
    public Card Get(SmartInt sn)
    {

        CardDto cardDto = mCardGroup.Find((obj) => 
        {
            return obj.s == sn;
        }
        );

        mCardGroup.Remove(cardDto);


        Card card = mCards.Find((obj) =>
        {
            return obj.cardDto.s == sn;
        }
        );

        mCards.Remove(card);

        return card;
    }

    /// <summary>
    /// A fresh CardShow takes the incoming card's position and scale, and the original is
    /// destroyed. The copy slides to the point's origin over 0.5 seconds and is then hidden.
    /// </summary>
    public IEnumerator Set(Card card)
    {
        CardShow shownCard = Card.Create<CardShow>(card.cardDto, target);

        shownCard.transform.parent = transform;
        shownCard.transform.localScale = card.transform.localScale;
        shownCard.transform.position = card.transform.position;

        mCardGroup.Add(card.cardDto.Clone());
        mCards.Add(shownCard);

        Destroy(card.gameObject);

        TweenPosition.Begin(shownCard.gameObject, 0.5f, Vector3.zero);

        yield return new WaitForSeconds(0.5f);

        shownCard.gameObject.SetActive(false);
    }

}
