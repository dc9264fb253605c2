/*
 * Implements the result window shown after a tower run. Open shows the win or lose label and
 * whether the reset is free or costs a fee. Reset checks funds, asks the server to reset the
 * current tower, stores the new run info and reopens the tower window. Back only clears the combat
 * flag and closes this window.
 */
using UnityEngine;

public class ClimbingTowerOverWnd : Window<ClimbingTowerOverWnd> {

	public UILabel label_success = null;
	public UILabel label_lose= null;
	public UILabel label_resetFee = null;
	public UILabel label_FreeReset= null;

	public override void OnAwkae(){
		base.OnAwkae ();

		
	}
	
	public override void vOnDestroy(){
		base.vOnDestroy ();
		
	}
	void Start () {
	
	}

	public void Open(bool win){
		label_success.enabled = win;
		label_lose.enabled = !win;

		if(Singleton<CTManager>.instance.ctGameInfo.FreeResect > 0){
			label_resetFee.enabled = false;
			label_FreeReset.enabled = true;
		}
		else
		{
			label_resetFee.enabled = true;
			label_FreeReset.enabled = false;
		}

		UIHelper.TweenPlay(gameObject,  AnimationOrTween.Direction.Reverse);
	}

	void OnClickReset(){
		// With free resets left, the fee check is skipped. Otherwise, Masonry below ResetFee opens
		// a message whose callback leads to recharge, and no request is sent.
		if(Singleton<CTManager>.instance.ctGameInfo.FreeResect <= 0){

			if(Singleton<UserInfoManager>.instance.userInfo.Masonry < Singleton<CTManager>.instance.currentCTData.ResetFee){

				Window<SystemInfoWnd>.instance.Open(Window<MainMonoBehavior>.instance.nozuanshi,()=>{
					
					Window<StoreWnd>.instance.OpenRecharge();
				});
				return;
			}

		}
		


		// The combat flag is cleared before the request, so it stays cleared even when the server
		// returns an error.
		Singleton<CTManager>.instance.isIntoCombat = false;
		Window<DataLoadingWnd>.instance.Show();
		Client.ExecuteEx(new ResetCTRequest(Singleton<CTManager>.instance.currentCTData.ID),(string err,Response response) =>{
				
			if (!(string.IsNullOrEmpty(response.error))) {
				Window<SystemInfoWnd>.instance.Open (response.error);
			} else {
				Debug.Log(response.data);
				Singleton<CTManager>.instance.ctGameInfo = response.Parse<CTGameInfo>();
				Window<ClimbingTowerWnd>.instance.Open();
				UIHelper.TweenPlay(gameObject,  AnimationOrTween.Direction.Forward);
			}
			
			Window<DataLoadingWnd>.instance.Hide();
			
		}
		);
	}

	void OnClickBack(){
		Singleton<CTManager>.instance.isIntoCombat = false;
		UIHelper.TweenPlay(gameObject,  AnimationOrTween.Direction.Forward);
	}
}
