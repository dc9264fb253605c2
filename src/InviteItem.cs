/*
 * Shows one invite reward row with its goal, its reward and whether it is reached or already
 * claimed. Create picks a prefab and stores the data. Start matches the row against the progress
 * list in InviteWnd, fills the reward display and sets the two status objects. OnClickDraw claims
 * the reward and updates the cached user data.
 */
using UnityEngine;

public class InviteItem : MonoBehaviour {
	public InviteData invitedata;
	InviteInfo inviteinfo;
	public UISprite sprite_icon;
	public UISprite sprite_kuang;
	public UISprite sprite_type;
	public UILabel label_name;
	public UILabel label_descript;
	public Transform grid;
	public UILabel label_atk;
	public UILabel label_def;
	public UILabel label_cost;
	public GameObject button_yidacheng;
	public GameObject button_yilingqu;
	bool mPass;

	/// <summary>
	/// Card rewards use the InviteItem2 prefab and all others use InviteItem; the data is stored
	/// before Start runs.
	/// </summary>
	public static InviteItem Create(InviteData data){
		string path="InviteItem";
		if(data.Reward.I==(int)PropsType.Card){
			path="InviteItem2";
		}
		GameObject go=Instantiate(Resources.Load(path)) as GameObject;
		InviteItem item=go.GetComponent<InviteItem>();
		item.invitedata=data;
		return item;
	}

	// Use this for initialization
	void Start () {
        // The progress entry is the one with the same ID in InviteWnd's reward info; it stays null
        // when that info, its list or a match is missing.
        if (Window<InviteWnd>.instance.mInviteRewardInfo != null && Window<InviteWnd>.instance.mInviteRewardInfo.inviteinfos != null)
        {
            inviteinfo = Window<InviteWnd>.instance.mInviteRewardInfo.inviteinfos.Find(delegate(InviteInfo obj)
			{
				return obj.ID == invitedata.ID;
			});
        }
        // The label's cacheText is used as a format string, filled with the required invite count
        // and level.
        label_descript.text = string.Format(label_descript.cacheText, invitedata.Count, invitedata.Level);
		if(invitedata.Reward.I!=(int)PropsType.Card){
			label_name.text=invitedata.Reward.V+RewardMail.GetPropsName(invitedata.Reward.I);
			sprite_icon.spriteName=RewardMail.GetPropsIcon(invitedata.Reward.I);
		}else{
			ShowCardIcon(invitedata.Reward.V);
		}
        // Both status objects start hidden. A row marked Over shows yilingqu, an unfinished row
        // whose count reaches the requirement shows yidacheng, and a row without progress shows
        // neither.
        button_yidacheng.SetActive(false);
        button_yilingqu.SetActive(false);
        if (inviteinfo != null) {
            if (inviteinfo.Over)
            {
                button_yilingqu.SetActive(true);
            }
            else
            {
                if (inviteinfo.Count >= invitedata.Count)
                {
                    button_yidacheng.SetActive(true);
                }
            }
        }
	}
	
	/// <summary>
	/// The card type picks the layout: up to Monster gets attack, defence and the Monster frame, up
	/// to MagicSpell gets the magic frame, and anything higher gets the third frame. The star row
	/// moves left 4 per extra star, so Star 3 puts a monster's row at x 7 and other cards at x -8.
	/// </summary>
	private void ShowCardIcon(int id){
		CardData card=CardDataManager.Instance.GetNewItem(id);
		if(card!=null){
			if(card.Type<=(int)CardDataType.Monster){
				SetMonsterCardDisplay();
				grid.transform.localPosition=new Vector3(15+(card.Star-1)*-4f,66,0);
				label_atk.text=string.Format(label_atk.cacheText,card.Atk);
				label_def.text=string.Format(label_def.cacheText,card.Def);
				sprite_kuang.spriteName="Monster_kuang";
			}else if(card.Type<=(int)CardDataType.MagicSpell){
				SetMagicTrapCardDisplay();
				grid.transform.localPosition=new Vector3((card.Star-1)*-4f,66,0);
				sprite_kuang.spriteName="magic_kuang";
			}else{
				SetMagicTrapCardDisplay();
				grid.transform.localPosition=new Vector3((card.Star-1)*-4f,66,0);
				sprite_kuang.spriteName="xianjing_kuang";
			}
		}
		// An unknown card ID leaves the rest of the prefab display unchanged.
		if(card==null){
			return;
		}
		if(grid!=null){
			// The first Star children of grid are shown and the rest are hidden, e.g. Star 2 with
			// five children shows two.
			for(int i=0;i<grid.childCount;i++){
				if(card.Star>i){
					grid.GetChild(i).gameObject.SetActive(true);
				}else{
					grid.GetChild(i).gameObject.SetActive(false);
				}
			}
		}
		if(label_cost!=null){
			label_cost.text=string.Format(label_cost.cacheText,card.Cost);
		}
		card.Setting(sprite_icon,sprite_kuang,sprite_type);
	}

	/// <summary>
	/// Runs only while mPass is false and sends the invite ID. On success the reward is credited
	/// locally by type and shown in ShowRewardWnd, and the row switches to claimed. A server error
	/// opens SystemInfoWnd instead.
	/// </summary>
	private void OnClickDraw(){
		if(!mPass){
			Client.ExecuteEx(
				new DrawInviteRequest(this.invitedata.ID),
				delegate(string error, Response response){
					if(string.IsNullOrEmpty(response.error))
					{
						if(invitedata.Reward!=null){
	                        // Marking the entry Over lets a rebuilt row show as claimed.
	                        inviteinfo.Over = true;
							if(invitedata.Reward.I==(int)PropsType.Exp){
								Singleton<UserInfoManager>.instance.userInfo.Exp+=invitedata.Reward.V;
							}else if(invitedata.Reward.I==(int)PropsType.Gold){
								Singleton<UserInfoManager>.instance.userInfo.Gold+=invitedata.Reward.V;
							}else if(invitedata.Reward.I==(int)PropsType.Masonry){
								Singleton<UserInfoManager>.instance.userInfo.Masonry+=invitedata.Reward.V;
							}else if(invitedata.Reward.I==(int)PropsType.Strength){
								Singleton<UserInfoManager>.instance.strengthInfo.Strength+=invitedata.Reward.V;
							}else if(invitedata.Reward.I==(int)PropsType.Magic){
								Singleton<UserInfoManager>.instance.userInfo.Magic+=invitedata.Reward.V;
							}else if(invitedata.Reward.I==(int)PropsType.Card){
								// A card reward goes into both the owned list and the new-card
								// list.
								Singleton<UserInfoManager>.instance.cardGroupData.Cards.Add(invitedata.Reward.V);
							    Singleton<UserInfoManager>.instance.cardGroupData.NewCards.Add(invitedata.Reward.V);
							}
	                        Window<ShowRewardWnd>.instance.ShowReward(invitedata.Reward);
						}
	                    button_yidacheng.SetActive(false);
	                    button_yilingqu.SetActive(true);
					}
					else
					{
						Window<SystemInfoWnd>.instance.Open(response.error);
					}
				});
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
