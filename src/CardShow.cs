/*
 * Sets up a card's visuals on start: its name, attack and defence for monster types, star children
 * by Star, and cost, then hands sprite setup to the card data. The removal-effect sprite starts
 * hidden, and RemoveEffecty shows it and shakes it. Most optional widgets are checked for null
 * before use.
 */
using UnityEngine;
using System.Collections;

public class CardShow : Card {
	public Transform grid;
	
	public UILabel label_name1;

	public UILabel label_atk;

	public UILabel label_def;

	public UILabel label_cost;

	public UISprite sprite_card;

	public UISprite sprite_kuang;

	public UISprite sprite_type;

	public UISprite sprite_removeEffecty;

	public iTween.EaseType easetype = iTween.EaseType.spring;
	
	public override void OnStart ()
	{
		InitCard ();
		if(sprite_removeEffecty!=null){
			sprite_removeEffecty.gameObject.SetActive(false);
		}
	}
	
	public virtual void InitCard ()
	{
		if (label_name1 != null) {
			label_name1.text = cardData.Name;
		}

		// The stats layout runs only when an attack label exists; magic and all other types share
		// the same layout with stats hidden.
		if (label_atk != null) {
			if (cardData.Type <= CardType.MonsterCard) {
			SetMonsterCardDisplay();
			label_atk.text = string.Format(label_atk.cacheText,cardData.Atk);
			label_def.text = string.Format(label_def.cacheText,cardData.Def);
			} else if (cardData.Type == CardType.MagicCard) {
			SetMagicTrapCardDisplay();

			} else {
			SetMagicTrapCardDisplay();

			}
		}

		if (grid != null) {
			for (int i = 0; i < grid.childCount; i++) {
				// Star n activates the first n children.
				if (cardData.Star > i) {
					grid.GetChild (i).gameObject.SetActive (true);
				} else {
					grid.GetChild (i).gameObject.SetActive (false);
				}
			}
		}
		if (label_cost != null) {
			label_cost.text = string.Format(label_cost.cacheText,cardData.Cost);
		}

		Setting ();
	}
	
	/// <summary>
	/// 设定卡片属性
	/// </summary>
	public virtual void Setting ()
	{
		cardData.Setting (sprite_card, sprite_kuang, sprite_type);
	}

	/// <summary>
	/// The shake lasts 5.5 s but the coroutine yields only 0.3 s, so the caller resumes while the
	/// shake continues.
	/// </summary>
	public IEnumerator RemoveEffecty(){
		sprite_removeEffecty.gameObject.SetActive(true);
		iTween.ShakeScale (sprite_removeEffecty.gameObject,iTween.Hash("amount",new Vector3(50,50,0),"time",5.5f,"islocal",false));
		yield return new WaitForSeconds(0.3f);
	}

	private void SetMonsterCardDisplay () {
		label_atk.gameObject.SetActive (true);
		label_def.gameObject.SetActive (true);
		#region 向上整体平移星星
		if (grid != null) {
			// x = 5 - 5·(Star - 1), so Star 4 gives x = -10 at y = 68.
			grid.transform.localPosition = new Vector3(5 + (cardData.Star-1) * -5, 68,0);
		}
		#endregion
		if (sprite_type != null) {
			sprite_type.gameObject.SetActive (true);
		}
		#region 向上平移卡图
		if (sprite_card != null) {
			sprite_card.transform.localPosition = new Vector3(1,-15,1);
		}
		#endregion
	}
	
	private void SetMagicTrapCardDisplay() {
		label_atk.gameObject.SetActive(false);
		label_def.gameObject.SetActive(false);
		if (sprite_type != null) {
			sprite_type.gameObject.SetActive(false);
		}
		#region 向上整体平移星星
		if (grid != null) {
			// Uses the same 5-unit step per star without the +5 offset and one unit lower, so Star
			// 1 gives x = 0 at y = 67.
			grid.transform.localPosition = new Vector3((cardData.Star-1) * -5,67,0);
		}
		#endregion
		#region 向上平移卡图
		if (sprite_card != null) {
			sprite_card.transform.localPosition = new Vector3(0,-2,1);
		}
		#endregion
	}
	
}
