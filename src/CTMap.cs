/*
 * Represents one clickable tower entry on the map. Create loads the CTMap prefab and attaches the
 * tower data. Start positions the entry. If the tower's level is above the player's, Start greys
 * the entry out and disables clicks. A click first runs the main window's card group check and, if
 * that passes, opens the info window for this tower.
 */
using UnityEngine;

public class CTMap : MonoBehaviour {

	public CTData ctData;
	public UISprite mapbg;
	public UILabel label_name;
	public UILabel label_tips;
	public UISprite sprite2;
	public UILabel label1;

	public static CTMap Create(CTData data){
		GameObject mapObject = Instantiate(Resources.Load("CTMap")) as GameObject;
		CTMap map = mapObject.GetComponent<CTMap>();
		map.ctData = data;
		return map;
	}


	void Start () {

		if(ctData != null){

		transform.localPosition = new Vector3((int)ctData.Pos.x,-(int)ctData.Pos.y,0f);
		label_name.text = ctData.Name;
		mapbg.spriteName = ctData.Icon;

		// A tower is locked only when its level is strictly higher than the player's; an equal
		// level unlocks it.
		if(ctData.Lv > Singleton<UserInfoManager>.instance.userInfo.Lv){
				mapbg.color = new Color(.5f,.5f,.5f,.7f);
				sprite2.color = new Color(.5f,.5f,.5f,.7f);
				label1.color = new Color(.5f,.5f,.5f,.7f);
				// The label's cacheText serves as the format string, filled with the required
				// level.
				label_tips.text = string.Format(label_tips.cacheText,ctData.Lv.ToString());
				// Turning off the collider keeps a locked tower from receiving OnClick.
				collider.enabled = false;
		}else{
				mapbg.color = new Color(1f,1f,1f,1f);
				sprite2.color = new Color(1f,1f,1f,1f);
				label1.color = new Color(1f,1f,1f,1f);
				label_tips.enabled = false;
			}
		}
	}

	void OnClick(){

		if(! Window<MainMonoBehavior>.instance.CheckCardGroup()){
			return;	
		}

		Window<ClimbingTowerInfoWnd>.instance.Open(ctData);
	}
}
