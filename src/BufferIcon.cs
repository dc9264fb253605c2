/*
 * Shows a buff icon whose sprite and round count come from its CardBuffer; Create sets the buffer
 * before Start reads it.
 */
using UnityEngine;

public class BufferIcon : MonoBehaviour {
	public UILabel label_round;
	public UISprite sprite_icon;
	public CardBuffer buffer;

	public static BufferIcon Create(CardBuffer cardBuffer){
		GameObject go=Instantiate(Resources.Load("BufferIcon")) as GameObject;
		BufferIcon icon=go.GetComponent<BufferIcon>();
		icon.buffer=cardBuffer;
		return icon;
	}
	
	// Use this for initialization
	void Start () {
		if(buffer!=null){
			// The sign of ToValue picks the raise or lower sprite, with zero counting as lower;
			// IDs not listed here keep the prefab's sprite.
			if(buffer.ID==(int)ActionID.ChangeAtk){
				if(buffer.ToValue>0){
					sprite_icon.spriteName="zengjiagongji";
				}else{
					sprite_icon.spriteName="jiangdigongji";
				}
			}else if(buffer.ID==(int)ActionID.ChangeDef){
				if(buffer.ToValue>0){
					sprite_icon.spriteName="zengjiafangyu";
				}else{
					sprite_icon.spriteName="jiangdifangyu";
				}
			}else if(buffer.ID==(int)ActionID.JinGu){
				sprite_icon.spriteName="jingu";
			}else if(buffer.ID==(int)ActionID.HunLuan){
				sprite_icon.spriteName="huanluan";
			}
			// Shows the rounds left, e.g. ToRound 5 at combat round 3 shows 2.
			label_round.text=(buffer.ToRound-Window<CombatWnd>.instance.Round).ToString();
		}
	}
}
