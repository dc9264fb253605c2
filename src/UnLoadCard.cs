/*
 * Shows one card. Assigning cardData stores it, shows attack and defense only for monster types,
 * and sets the icon sprite and atlas.
 */
using UnityEngine;

public class UnLoadCard : MonoBehaviour
{
	public UILabel label_atk;
	public UILabel label_def;
	public UISprite sprite_card;
	public UISprite sprite_selected;

	CardData mCardData;

	public CardData cardData {
		get {
			return mCardData;
		}
		// Every assignment redraws the card. The attack and defense labels use their cacheText as
		// the format string.
		set {
			mCardData = value;
			if (mCardData.Type <= CardType.MonsterCard) {
				label_atk.gameObject.SetActive (true);
				label_def.gameObject.SetActive (true);
				
				label_atk.text = string.Format (label_atk.cacheText, mCardData.Atk);
				label_def.text = string.Format (label_def.cacheText, mCardData.Def);
			} else {
				label_atk.gameObject.SetActive (false);
				label_def.gameObject.SetActive (false);
			}
			
			sprite_card.spriteName = mCardData.GetIconName ();
			sprite_card.atlas = mCardData.GetHeadAtlas ();
		}
	}
}
