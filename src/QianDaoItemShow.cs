/*
 * Shows one sign-in reward slot. Init sets the icon, collider and count from a PropsReward, and a
 * click on a card reward opens its card info.
 */
using UnityEngine;

public class QianDaoItemShow : MonoBehaviour {
	public UISprite sprite_icon;
	public GameObject yiqian;
	public GameObject ok;
	public UILabel label_num;
	public UILabel label_count;
	private PropsReward mPropsReward;
	
	public void Init(PropsReward pr){
        mPropsReward = pr;
        // Only card rewards keep the collider on, so only they get clicks; a null reward also
        // hides the icon.
        if (mPropsReward != null) {
            if (mPropsReward.I == (int)PropsType.Card) {
                collider.enabled = true;
            } else {
                collider.enabled = false;
            }
            sprite_icon.enabled = true;
            sprite_icon.spriteName = RewardMail.GetPropsIcon(pr.I);
            sprite_icon.MakePixelPerfect();
        } else {
            sprite_icon.enabled = false;
            collider.enabled = false;
        }
		// The count is blank for cards and for empty slots.
		if(pr!=null&&pr.I!=(int)PropsType.Card){
			label_count.text=string.Format(label_count.cacheText,pr.V);
		}else{
			label_count.text=string.Empty;
		}
	}

    private void OnClick() {
        if (mPropsReward == null) {
            return;
        }
        if (mPropsReward.I == (int)PropsType.Card) {
            Window<CardsInfoWnd>.instance.Open(mPropsReward.V);
        }
    }
}
