/*
 * Shows a message in label_info by tweening the window in; any click on the window tweens it back
 * out.
 */
using UnityEngine;

public class InfoWnd : Window<InfoWnd> {
	/**
	 *	信息框提示
	 */ 
	
	public UILabel	label_info;			//信息内容
	
	//显示
	public void	Open(string info) {
		label_info.text = info;
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
	}
	
	void OnClick() {
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
	}
}
