using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the discard animation: a display copy of the card takes the original's place and then
/// flies to this point.
/// </summary>
public class CardRemovalPoint : MonoBehaviour
{
    public IEnumerator RemovalCard(Card card)
    {
        CardShow ch = Card.Create<CardShow>(card.cardDto, Target.None);
        ch.transform.parent = transform;
        ch.transform.localScale = Vector3.one;
        ch.transform.position = card.transform.position;
        ch.Show(true);
        // The display copy has no collider, so it cannot be clicked while it animates.
        Destroy(ch.collider);
        // The original card is destroyed at once. Only the display copy, built from card.cardDto,
        // is used from here on.
        Destroy(card.gameObject);
        yield return StartCoroutine(ch.RemoveEffecty());
        iTween.MoveTo(ch.gameObject, iTween.Hash("position", transform.position, "time", 1.0f, "islocal", false, "easetype", iTween.EaseType.linear));
        ch.AddDepth(10);
        // The 1 s destroy delay matches the 1 s MoveTo time.
        Destroy(ch.gameObject, 1.0f);
    }
}
