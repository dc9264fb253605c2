using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A place on one side of the table that keeps cards by serial: the trap area, and the point where
/// a used magic or trap card is shown before it goes to the cemetery.
/// </summary>
public class CardPoint : MonoBehaviour {

    List<Card> mCards = new List<Card>();

    public List<Card> Cards
    {
        get
        {
            // Destroyed cards compare equal to null in Unity, so they are pruned before the list
            // is handed out.
            mCards.RemoveAll((obj) =>
            {
                return obj == null || obj.gameObject == null;
            }
            );

            return mCards;
        }
    }

    /// <summary>
    /// Takes the card with serial sn out of the list; returns null if no card matches.
    /// </summary>
    public Card PopCard(SmartInt sn)
    {
        Card card = Cards.Find((obj) =>
        {
            return obj.cardDto.s == sn;
        }
        );

        mCards.Remove(card);

        return card;
    }
}
