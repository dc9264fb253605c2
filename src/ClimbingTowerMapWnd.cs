/*
 * Implements the tower map window. Open makes sure the tower list is loaded, then builds one CTMap
 * per tower under grid. It then plays the open tween and closes the main window. Close refreshes
 * the tower window's tips, shows the main window again and destroys the entries, so the next Open
 * rebuilds them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClimbingTowerMapWnd : Window<ClimbingTowerMapWnd> {


	public Transform grid;
	List<CTData> ctmaps;
	int tipnum;

	public override void OnAwkae(){
		base.OnAwkae ();

		
	}
	
	public override void vOnDestroy(){
		base.vOnDestroy ();
		
	}
	void Start () {

		// The map list is read from local data when the window starts, or at an Open before that.
		ctmaps = CTDataManager.Instance.GetAllNewItem();
	}

	public void Open(){

		if(ctmaps != null){
			InitAll();
			return;
		}
		Window<DataLoadingWnd>.instance.Show();
		ctmaps = CTDataManager.Instance.GetAllNewItem();


		InitAll();
	}

	void CheckTips(){

		foreach(CTData data in ctmaps){

		}
	}

	void InitAll(){
		// Entries are built only when grid is empty, so opening again without a Close does not
		// duplicate them.
		if(grid.GetChildCount() <=0){
			
			foreach(CTData data in ctmaps){
			
			CTMap map = CTMap.Create(data);
			
			map.transform.parent =grid;
			map.transform.localScale = Vector3.one;
			map.transform.localRotation = Quaternion.identity;	
	}			

		}
		UIHelper.TweenPlay(gameObject,  AnimationOrTween.Direction.Reverse);
		Window<MainWnd>.instance.Close();
		Window<DataLoadingWnd>.instance.Hide();
	}

	void Close(){

		Window<ClimbingTowerWnd>.instance.UpdateTowerTips();
		UIHelper.TweenPlay(gameObject,  AnimationOrTween.Direction.Forward);
		Window<MainWnd>.instance.Open();
		foreach(Transform child in grid.transform){
			
			Destroy(child.gameObject);
		}
	}

	void OnClickBack(){
		Close();
	}


}
