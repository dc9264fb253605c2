/*
 * Shows one mail reward row. Create picks the card or non-card prefab and stores the RewardMail.
 * Start writes the text and then either the amount, name and icon or the full card details. A
 * click on a card row opens its card info.
 */
using UnityEngine;

public class RewardMailItem : MonoBehaviour {
	public RewardMail rewarMail;
	public UISprite sprite_icon;
	public UISprite sprite_kuang;
	public UISprite sprite_type;
	public UILabel label_name;
	public UILabel label_descript;
	public Transform grid;
	public UILabel label_atk;
	public UILabel label_def;
	public UILabel label_cost;

	public static RewardMailItem Create(RewardMail rm){
		string path="RewardMailItem";
		if(rm.I==(int)PropsType.Card){
			path="RewardMailItem2";
		}
		GameObject go=Instantiate(Resources.Load(path)) as GameObject;
		RewardMailItem mail=go.GetComponent<RewardMailItem>();
		mail.rewarMail=rm;
		return mail;
	}

	// Use this for initialization
	void Start () {
		label_descript.text=rewarMail.Str;
		if(rewarMail.I!=(int)PropsType.Card){
			// Non-card rewards show the amount followed by the item name.
			label_name.text=rewarMail.V+RewardMail.GetPropsName(rewarMail.I);
			sprite_icon.spriteName=RewardMail.GetPropsIcon(rewarMail.I);
		}else{
			ShowCardIcon(rewarMail.V);
		}
	}

    /// <summary>
    /// Only card rows react to a click.
    /// </summary>
    private void OnClick() {
        if (rewarMail.I == (int)PropsType.Card) {
            Window<CardsInfoWnd>.instance.Open(rewarMail.V);
        }
    }

	/// <summary>
	/// Layout changes run only when the prefab has an attack label. A monster's star row goes to x
	/// 10 plus Star, e.g. Star 3 gives 13; other cards use (Star-1)*-5, e.g. -10.
	/// </summary>
	private void ShowCardIcon(int id){
		CardData card=CardDataManager.Instance.GetNewItem(id);
		if(card!=null){
			if(label_atk!=null){
				if(card.Type<=(int)CardDataType.Monster){
					SetMonsterCardDisplay();
					grid.transform.localPosition=new Vector3(5+card.Star-(-5),66,0);
					label_atk.text=string.Format(label_atk.cacheText,card.Atk);
					label_def.text=string.Format(label_def.cacheText,card.Def);
					sprite_kuang.spriteName="Monster_kuang";
				}else if(card.Type<=(int)CardDataType.MagicSpell){
					SetMagicTrapCardDisplay();
					grid.transform.localPosition=new Vector3((card.Star-1)*-5,66,0);
					sprite_kuang.spriteName="magic_kuang";
				}else{
					SetMagicTrapCardDisplay();
					grid.transform.localPosition=new Vector3((card.Star-1)*-5,66,0);
					sprite_kuang.spriteName="xianjing_kuang";
				}
			}
			if(grid!=null){
				// The first Star children of grid are shown as stars and the rest are hidden.
				for(int i=0;i<grid.childCount;i++){
					if(card.Star>i){
						grid.GetChild(i).gameObject.SetActive(true);
					}else{
						grid.GetChild(i).gameObject.SetActive(false);
					}
				}
			}
			// The name label shows the card name; an unknown ID leaves the row as the prefab shows
			// it.
			label_name.text=card.Name;
			if(label_cost!=null){
				label_cost.text=string.Format(label_cost.cacheText,card.Cost);
			}
			card.Setting(sprite_icon,sprite_kuang,sprite_type);
		}
	}
	
	private void SetMonsterCardDisplay(){
		label_atk.gameObject.SetActive(true);
		label_def.gameObject.SetActive(true);
		sprite_type.gameObject.SetActive(true);
		sprite_icon.transform.localPosition=new Vector3(1,-15,1);
	}
	
	private void SetMagicTrapCardDisplay(){
		label_atk.gameObject.SetActive(false);
		label_def.gameObject.SetActive(false);
		sprite_type.gameObject.SetActive(false);
		sprite_icon.transform.localPosition=new Vector3(0,-2,1);
	}
}
