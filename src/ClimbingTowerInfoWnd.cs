/*
 * Implements the info window for one tower. Open shows the tower's name, types out its next line
 * of speech one character at a time, and after 0.3 s fills the grid with the reward cards.
 * Challenge reopens the tower window directly when this tower's run is already loaded. Otherwise
 * it asks the server to enter the tower, stores the returned run info and the tower data in
 * CTManager, and then opens the tower window. Close stops coroutines, resets the speech state and
 * destroys the reward cards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ClimbingTowerInfoWnd : Window<ClimbingTowerInfoWnd> {

	public UILabel label_say;
	public UILabel label_name;
	public UIGrid grid;
	string[] says;
	SmartInt sayIndex = 0;
	private CTData mCTData;
	private bool isopen;

	public override void OnAwkae(){
		base.OnAwkae ();
		sayIndex = 0;


	}

	public override void vOnDestroy(){
		base.vOnDestroy ();

	}

	public void Open(CTData ctdata){
		// A second Open while the window is shown is ignored until Close clears isopen.
		if(isopen){return;}
		isopen = true;
		mCTData = ctdata;
		label_name.text = mCTData.Name;
		says = mCTData.Say;
		NextSay();

		UIHelper.TweenPlay(gameObject,  AnimationOrTween.Direction.Reverse);
		StartCoroutine(DeleyLoadCards());
	}

	IEnumerator DeleyLoadCards(){
		yield return new WaitForSeconds(.3f);
		LoadCards(mCTData.CardReward,0);
	}

	void LoadCards(List<SmartInt> cards,int index){
		
		// Loading recurses once per id and ends past the last one, then asks the grid to lay out
		// the added cards.
		if (index >= cards.Count) {
			grid.repositionNow = true;
			return;
		}
		
		SmartInt id = cards[index];

		CardData data = CardDataManager.Instance.GetNewItem((int)id);
		// Because the recursive call sits inside this check, an id with no card data stops loading
		// there, and later rewards are not added.
		if(data != null){
			AddCard(data);
		
		LoadCards(cards,index +=1);
		}
	}

	void AddCard(CardData carddata){
		CTCard card = Card.Create<CTCard>(carddata);
		card.transform.parent = grid.transform;
		card.name = carddata.ID.ToString();
		card.transform.localScale = Vector3.one;
		card.transform.localPosition = Vector3.zero;
	}

	string showSay = string.Empty;
	int showSayIndex = 0;
	bool showSaying = false;

	bool ifClick=false;

	void NextSay(){
		// If a line is still being typed, calling this finishes it at once. Setting showSayIndex
		// to the full length also ends the typing loop at its next check.
		if(showSaying) {
			showSayIndex = showSay.Length;
			label_say.text = showSay;
			return;
		}

		showSay = says[(int)sayIndex];

		StartCoroutine(ShowSay());

		// The index wraps after the last line; with 3 lines the order is 0, 1, 2, 0.
		sayIndex += 1;
		if (sayIndex >= says.Length) {
			sayIndex = 0;
		}
	}

	IEnumerator ShowSay(){
		showSaying = true;
		// One character is added every 0.05 s, so a 20-character line takes about one second.
		while(showSayIndex < showSay.Length){
			showSayIndex ++;
			label_say.text = showSay.Substring(0,showSayIndex);
			yield return new WaitForSeconds(.05f);
		}
		showSaying = false;
		showSayIndex = 0;
	}

	void Close(){
		StopAllCoroutines();
		sayIndex = 0;
		showSaying = false;
		showSayIndex = 0;
		isopen = false;
		foreach (Transform t in grid.transform) {
			Destroy(t.gameObject);
		}
		
		UIHelper.TweenPlay(gameObject,  AnimationOrTween.Direction.Forward);
	}

	void OnClickBack(){
		Close();
	}

	void OnClickChallenge(){
		// ifClick blocks repeat taps until the local reopen or the server reply finishes.
		if(ifClick)return;
		ifClick =true;
		// When a run for this same tower is already loaded, the window reopens the tower view
		// without a request.
		if(Singleton<CTManager>.instance.ctGameInfo != null && Singleton<CTManager>.instance.currentCTData.ID == mCTData.ID){
			Close();
			Window<ClimbingTowerWnd>.instance.Open();
			ifClick = false;
			return;
		}else{
		Window<DataLoadingWnd>.instance.Show();
		Client.ExecuteEx(new IntoCTRequest(mCTData.ID),(string err,Response response) =>{
				if (!(string.IsNullOrEmpty(response.error))) {
					Window<SystemInfoWnd>.instance.Open (response.error);
				} else {
					Close();
					Debug.Log(response.data);
					Singleton<CTManager>.instance.ctGameInfo = response.Parse<CTGameInfo>();
					Singleton<CTManager>.instance.currentCTData = mCTData;
					Window<ClimbingTowerWnd>.instance.Open();
				}
				// ifClick is cleared and the loading screen hidden on both success and error.
				ifClick = false;
				
				Window<DataLoadingWnd>.instance.Hide();
			}
		);
		}
	}
}
