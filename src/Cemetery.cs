/*
 * Keeps one side's graveyard. IntoCemetery creates a hidden CardCemetery child, plays an exit
 * animation chosen by card type, scales the new copy in, adds it to the list and hides the
 * previous top card. The block object stays active while the list has cards; the Cards getter and
 * Update prune destroyed entries and hide block once none remain. Clicking opens CardSelectWnd in
 * look mode over the stored cards. Init must set the controller before target is read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Cemetery : MonoBehaviour {
	private List<Card> mCards = new List<Card>();
	public List<Card> Cards{
		get{
			if(mCards.Count<=0){
				return mCards;
			}
			// Destroyed Unity objects compare equal to null, so cards destroyed elsewhere are
			// pruned here.
			mCards.RemoveAll(obj=>obj==null||obj.gameObject==null);
			if(mCards.Count<=0){
				block.SetActive(false);
			}
			return mCards;
		}
	}
	public GameObject block;

	private HandController mController;

	private Card lastCard;

	private List<Vector3> points = new List<Vector3>();

	private bool isOnClick;
	
	private Target target {
		get {
			// For the user's controller the copies are created with EnemyCemetery, and otherwise
			// with OurCemetery.
			return mController.IsUser ? Target.EnemyCemetery : Target.OurCemetery;
		}
	}

	public void Init (HandController controller)
	{
		mController = controller;
	}

	public IEnumerator IntoCemetery (Card card)
	{
		CardCemetery cemeteryCard = Card.Create<CardCemetery> (card.cardDto, target);
		// Published to CombatManager at once, before the exit animation yields.
		Singleton<CombatManager>.instance.currentCemeteryCard = cemeteryCard;
		cemeteryCard.transform.parent = transform;
		cemeteryCard.transform.localScale = Vector3.one;
		cemeteryCard.transform.position = transform.position;
		// The copy stays hidden until its entry animation and has its collider removed.
		cemeteryCard.gameObject.SetActive (false);
		Destroy (cemeteryCard.collider);
		// A monster on the combat field shatters: its group shakes, the card is destroyed, and
		// each shard of the spawned effect drifts and spins before flying to the cemetery one by
		// one.
		if (card.cardData.Type <= CardType.MonsterCard && (card.MyTarget == Target.OurCombat || card.MyTarget == Target.EnemyCombat)) {
			if (card.groupGO != null) {
				card.groupGO.animation.Play ("Shake1");
			}
			yield return new WaitForSeconds (0.3f);
			GameObject fx = Window<CombatFXManager>.instance.SpwanFX (Window<CombatFXManager>.instance.KaPaiDie_1, 
			                                                          card.transform.position, 3f);
			Destroy (card.gameObject);
			Transform suiPians = fx.transform.FindChild ("KaPaiSui");
			for (int i = 0; i < suiPians.childCount; i++) {
				// Integer Range excludes the maximum, so each axis moves from -0.6 to 0.54 after
				// scaling by 0.06.
				Vector3 moveAmount = new Vector3 (UnityEngine.Random.Range (-10, 10), UnityEngine.Random.Range (-10, 10), UnityEngine.Random.Range (-10, 10)) * 0.06f;
				Vector3 turnAmount = new Vector3 (UnityEngine.Random.Range (-100, 100), UnityEngine.Random.Range (-100, 100), UnityEngine.Random.Range (-100, 100));
				iTween.MoveAdd (suiPians.GetChild (i).gameObject, iTween.Hash (
					"amount", moveAmount, "time", 2, "easetype", iTween.EaseType.easeOutCubic
				));
				iTween.RotateAdd (suiPians.GetChild (i).gameObject, iTween.Hash (
					"amount", turnAmount, "time", 2, "easetype", iTween.EaseType.easeOutCubic
				));
			}
				// Shards launch 0.06 s apart, so 10 shards take 0.6 s before the final 0.6 s wait.
				for (int i = 0; i < suiPians.childCount; i++) {
					yield return new WaitForSeconds (0.06f);
					SpwanLine (suiPians.GetChild (i).gameObject);
				}
			yield return new WaitForSeconds (0.6f);
			} else if (card.cardData.Type == CardType.MagicCard) {
				Window<CombatFXManager>.instance.SpwanFX (Window<CombatFXManager>.instance.chuPai_3, 
			                                          card.transform.position, 2f);
				yield return new WaitForSeconds (0.5f);
				cemeteryCard.transform.position = transform.position;
				Destroy (card.gameObject);
				yield return new WaitForSeconds (0.8f);
			} else {
				// Any other card: the copy starts where the card was and glides to the cemetery
				// over 1 s, drawn 10 depth higher during the move.
				cemeteryCard.transform.position = card.transform.position;
				Destroy (card.gameObject);
				cemeteryCard.gameObject.SetActive (true);
				cemeteryCard.AddDepth (10);
				iTween.MoveTo (cemeteryCard.gameObject, iTween.Hash (
					"position", 
					transform.position,
					"time", 
					1f,
					"easetype",
					iTween.EaseType.easeInOutCubic));
				yield return new WaitForSeconds (1);
				cemeteryCard.AddDepth (-10);
			}
			// Every path ends with the copy growing from 0.1 scale to full size over 0.3 s.
			cemeteryCard.transform.localScale = Vector3.one * 0.1f;
			cemeteryCard.gameObject.SetActive (true);
			iTween.ScaleTo (cemeteryCard.gameObject, iTween.Hash (
			"scale", 
			Vector3.one,
			"time", 
			0.3f,
			"easetype",
			iTween.EaseType.easeInOutExpo));
			mCards.Add (cemeteryCard);
		// Only the newest cemetery card stays active.
		if(lastCard!=null){
			lastCard.gameObject.SetActive(false);
		}
		lastCard = cemeteryCard;
		if(mCards.Count>0){
			block.SetActive(true);
		}
	}

	private void SpwanLine (GameObject go)
	{
		float flyTime = 0.6f;
		iTween.MoveTo (go, iTween.Hash (
			"position", 
			transform.position + new Vector3 (UnityEngine.Random.Range (-10, 10) * 0.01f, UnityEngine.Random.Range (-10, 10) * 0.01f, 0),
			"time", 
			flyTime,
			"easetype",
			iTween.EaseType.easeInCubic));
		// Spin per axis ranges from -500 to 495 degrees, the integer Range result times 5.
		Vector3 turnAmount = new Vector3 (UnityEngine.Random.Range (-100, 100), UnityEngine.Random.Range (-100, 100), UnityEngine.Random.Range (-100, 100)) * 5;
		iTween.RotateAdd (go, iTween.Hash (
			"amount", turnAmount, 
			"time", 1,
			"easetype", iTween.EaseType.easeOutCubic
		));
		iTween.ScaleTo (go, iTween.Hash (
			"scale",
			Vector3.one * 0.3f,
			"time",
			flyTime,
			"easetype",
			iTween.EaseType.easeInCubic));
		// When the flight ends, the shard is hidden and a second effect spawns where it landed.
		StartCoroutine (HideSuipian (go, flyTime));
	}

	private IEnumerator HideSuipian (GameObject go, float time)
	{
		yield return new WaitForSeconds (time);
		go.SetActive (false);
		Window<CombatFXManager>.instance.SpwanFX (Window<CombatFXManager>.instance.KaPaiDie_2, go.transform.position, 1f);
	}

	private void Update(){
		if(block.activeSelf && Cards.Count<=0){
			block.SetActive(false);
		}
	}
	/// <summary>
	/// Either callback clears isOnClick; while it is set, further clicks are ignored.
	/// </summary>
	private void OnClick(){
		if(isOnClick||mCards==null||mCards.Count<=0){
			return;
		}
		isOnClick = true;
		StartCoroutine(Window<CardSelectWnd>.instance.Look(mCards,(cards, cardindex) => {
			isOnClick = false;
			}, () => {
			isOnClick = false;
			} ));
	}

	private bool showEffect = false;
	/// <summary>
	/// Calls TexturePlay with 16 at this position; showEffect blocks repeats until the completion
	/// callback runs.
	/// </summary>
	public void ShowEffect(){
		if(showEffect){
			return;
		}
		showEffect = true;
		TexturePlay.Play(16,transform.position,()=>{
			showEffect = false;
		});
	}
}
