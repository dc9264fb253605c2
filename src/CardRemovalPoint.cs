/*
 * Animates a card leaving play: a display copy takes the card's place, plays its removal effect,
 * then moves to this point over one second and is destroyed.
 */
using UnityEngine;
using System.Collections;

public class CardRemovalPoint : MonoBehaviour
{
    public IEnumerator RemovalCard(Card card)
    {
        CardShow shownCopy = Card.Create<CardShow>(card.cardDto, Target.None);
        shownCopy.transform.parent = transform;
        shownCopy.transform.localScale = Vector3.one;
        shownCopy.transform.position = card.transform.position;
        shownCopy.Show(true);
        // Removing the collider stops the copy from taking clicks.
        Destroy(shownCopy.collider);
        Destroy(card.gameObject);
        yield return StartCoroutine(shownCopy.RemoveEffecty());
        iTween.MoveTo(shownCopy.gameObject, iTween.Hash("position", transform.position, "time", 1.0f, "islocal", false, "easetype", iTween.EaseType.linear));
        shownCopy.AddDepth(10);
        Destroy(shownCopy.gameObject, 1.0f);
    }
}
