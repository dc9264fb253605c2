/*
 * Pops up a short reward notice. Start writes the amount plus name and icon for items, or the
 * card's head icon and name for cards, and then removes the object.
 */
using UnityEngine;

public class ShowRewardItem : MonoBehaviour {
	public PropsReward reward;
	public UILabel label_text;
	public UISprite sprite_icon;
	
	public static ShowRewardItem Create(PropsReward r){
		GameObject go=Instantiate(Resources.Load("ShowRewardItem")) as GameObject;
		ShowRewardItem item=go.GetComponent<ShowRewardItem>();
		item.reward=r;
		return item;
	}
	
	// Use this for initialization
	void Start () {
        if (reward != null)
        {
            if (reward.I != (int)PropsType.Card)
            {
                label_text.text = reward.V + RewardMail.GetPropsName(reward.I);
                sprite_icon.spriteName = RewardMail.GetPropsIcon(reward.I);
            }
            else
            {
                ShowCardIcon(reward.V);
            }
        }
		// The object is destroyed one second after Start, whether or not a reward was set.
		Destroy(gameObject,1f);
	}

    private void ShowCardIcon(int id) {
        CardData card = CardDataManager.Instance.GetNewItem(id);
        if (card != null) {
            sprite_icon.atlas = card.GetHeadAtlas();
            sprite_icon.spriteName = card.GetIconName();
            // The label joins the item name for the card type with the card's own name.
            label_text.text=RewardMail.GetPropsName(reward.I)+card.Name;
        }
    }
}
