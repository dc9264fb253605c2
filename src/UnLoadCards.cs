/*
 * Keeps a fanned stack of UnLoadCard views. Add clones the unLoadCard template under this
 * transform, and Remove destroys a view by card ID. Both then lay the stack out again with
 * UpdateAllCards. The last list entry is the top card, whose info fills the labels. A click pops
 * the top card, reports it to the bound delegate, then removes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnLoadCards : MonoBehaviour
{
	public delegate void OnRemoveDelegate (CardData cd);

	OnRemoveDelegate mOnRemoveDelegate;
	public UnLoadCard unLoadCard;
	public UILabel label_type;
	public UILabel label_useinfo;
	public UILabel label_race;

	/// <summary>
	/// delay is the scale lost per card below the top. xdelayvalue is the x spread divided among
	/// all cards.
	/// </summary>
	public float delay = 0.05f;
	public float xdelayvalue = 50f;

	List<UnLoadCard> cards = new List<UnLoadCard> ();

	public void Bind (OnRemoveDelegate onRemoveDelegate)
	{
		mOnRemoveDelegate = onRemoveDelegate;
	}

	public void Add (CardData cd)
	{
		UnLoadCard loadcard = Instantiate (unLoadCard) as UnLoadCard;
		loadcard.transform.parent = transform;
		loadcard.cardData = cd;
		cards.Add (loadcard);
		UpdateAllCards ();
	}

	public void Remove (CardData cd)
	{
		int index = cards.FindIndex (delegate(UnLoadCard card) {
			return card.cardData.ID == cd.ID;
		});
		if (index >= 0) {
			Destroy (cards [index].gameObject);
			cards.RemoveAt (index);
			UpdateAllCards ();
		}
	}

	private void UpdateAllCards ()
	{
		float shrink = 0;
		// Worked example with 3 cards: xadd ≈ 16.67. The top card gets scale 1 at x 0, the next
		// gets 0.95 at x 16.67, and the last gets 0.9 at x 33.43. z rises 0, 1, 2 down the stack.
		float xadd = xdelayvalue / cards.Count;
		float zadd = 0;
		float xpos = 0;
		for (int i = cards.Count - 1; i >= 0; --i) {
			// Only the top card keeps its selection sprite.
			if (i < cards.Count - 1) {
				cards [i].sprite_selected.enabled = false;
			} else {
				cards [i].sprite_selected.enabled = true;
			}
			cards [i].transform.localScale = new Vector3 (1f - shrink, 1f - shrink, 1);
			cards [i].transform.localPosition = new Vector3 (xpos, 0, zadd);
			xpos += xadd + shrink * 2;
			shrink += delay;
			zadd++;
			// The clamp keeps the scale from going below 0.
			if (shrink > 1) {
				shrink = 1;
			}
		}
		if (cards.Count > 0) {
			label_type.enabled = true;
			label_useinfo.enabled = true;
			label_race.enabled = true;
			UnLoadCard loadcard = cards [cards.Count - 1];
			label_type.text = loadcard.cardData.GetTypeInfo ();
			label_useinfo.text = loadcard.cardData.GetEffectInfo ();
			label_race.text = loadcard.cardData.GetRaceInfo ();
		} else {
			label_type.enabled = false;
			label_useinfo.enabled = false;
			label_race.enabled = false;
		}
	}

	public void Reset ()
	{
		foreach (var item in cards) {
			Destroy (item.gameObject);
		}
		// Reset does not lay the stack out again, so the info labels keep their last text.
		cards.Clear ();
	}

	private void OnClick ()
	{
		if (cards.Count > 0) {
			// The top card is the last entry, and it is reported before Remove destroys it.
			int index = cards.Count - 1;
			if (mOnRemoveDelegate != null) {
				mOnRemoveDelegate (cards [index].cardData);
			}
			Remove (cards [index].cardData);
		}
	}
}
