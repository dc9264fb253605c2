/*
 * Builds a card entry from the BuyCardItem prefab and fills it from its CardData when Unity calls
 * Start. Create only stores the data, so the labels and icon are set on the first frame. Cards
 * whose Type is above Monster hide the attack and defence labels.
 */
using UnityEngine;

public class BuyCardItem : MonoBehaviour {

	public CardData carddata;
	public UILabel label_name;
	public UILabel label_atk;
	public UILabel label_def;
	public UILabel label_race;

	public UISprite sprite_card;

	public static  BuyCardItem Create(CardData data)
	{
		GameObject obj = Instantiate(Resources.Load("BuyCardItem")) as GameObject;
		BuyCardItem item = obj.GetComponent<BuyCardItem>();
		item.carddata = data;
		return item;
	}
	// Use this for initialization
	void Start () {
		if(carddata!=null)
		{
			label_name.text = carddata.Name;
			label_race.text = carddata.GetTypeInfo();
			if(carddata.Type > (int)CardDataType.Monster)
			{
                label_atk.enabled = false;
                label_def.enabled = false;
			}
			else
			{
                label_atk.enabled = true;
                label_def.enabled = true;
				// Each label's cacheText serves as the format string, and the number is placed
				// into it.
				label_atk.text = string.Format(label_atk.cacheText, carddata.Atk.ToString());
			    label_def.text = string.Format(label_def.cacheText, carddata.Def.ToString());
			}
			sprite_card.atlas = carddata.GetHeadAtlas();
			sprite_card.spriteName = carddata.GetIconName();

		}
	
    }
}
