using UnityEngine;

/// <summary>
/// Moves the player's piece tile by tile for the rolled step count, then asks the server to start
/// the fight on the tile where it stops.
/// </summary>
public class ClimbingTowerMaster : MonoBehaviour {

	public ClimbingTowerBox currentBox;
	SmartInt mStep;
	public static bool IsCombat = false;


	public iTween.EaseType moveEaseType = iTween.EaseType.linear;
	public iTween.EaseType scaleEaseType = iTween.EaseType.linear;

	public void SetStep(SmartInt step){
		
		// A step count of zero or less does nothing, so the piece never moves backwards.
		if(step <= 0){return;}
		
		mStep = step;
		
		Move();
	}

	void Move(){
		// A roll never starts on the last tile (the run is over there); OnMoveComplete starts the
		// fight there when steps are left.
		if(currentBox.nextBox == null){return;}
		currentBox.sprite_bg.color = new Color(1,1,1);
		currentBox = currentBox.nextBox;
		Window<ClimbingTowerWnd>.instance.ScreenTo(currentBox.transform.localPosition,5);
		// The piece scales down from 1.5 times the tile's scale while it moves, both over 0.2 s.
		iTween.ScaleFrom(gameObject,iTween.Hash("scale",currentBox.transform.localScale * 1.5f, "time",.2f,"easetype",scaleEaseType));		
		iTween.MoveTo(gameObject,iTween.Hash("position",currentBox.transform.localPosition, "time", .2f, "islocal", true,"oncomplete" , "OnMoveComplete","easetype",moveEaseType));
	}

	void OnMoveComplete(){

		currentBox.sprite_bg.color = new Color(1,1,.7f);

		// Each hop takes one step off. The next hop waits 0.2 s; after the last hop, or on the last
		// tile with steps left, the fight starts on the tile where the piece stopped.
		mStep -= 1;
		if(mStep > 0 && currentBox.nextBox != null){
			Invoke("Move",.2f);
		}else{


			// The loading screen stays up after a successful reply, since the combat scene load
			// takes over.
			Window<DataLoadingWnd>.instance.Show();
			Client.ExecuteEx(new CTCombatInitRequest(currentBox.index),(string err,Response response) =>{
				if (string.IsNullOrEmpty(response.error)) {

					Window<ClimbingTowerWnd>.instance.dice.diceAnimation.gameObject.SetActive(false);
					Singleton<CTManager>.instance.isIntoCombat = true;
					IsCombat = true;
					Singleton<CombatManager>.instance.Init (response.data);
					Global.OnLoadCombat();
					Debug.Log("==========in  fuben   ===================");
				
				}else {
					Window<DataLoadingWnd>.instance.Hide();
					Window<SystemInfoWnd>.instance.Open (response.error);
				}
			}
			);
		}
	}
}
