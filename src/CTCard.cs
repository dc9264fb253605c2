/*
 * Sets up a card view from its cardData. It picks a layout and frame sprite by card type, places
 * the star grid, and then passes the sprites to cardData.Setting. Clicking the card opens the info
 * window for its ID.
 */
using UnityEngine;

public class CTCard : CardShow
{
	void OnClick ()
	{
		Window<CardsInfoWnd>.instance.Open (cardData.ID);
	}

	public override void Setting ()
	{
		print ("Setting");
		// The branches depend on type order: values up to MonsterCard count as monsters, values up
		// to MagicCard as magic, and everything above as traps.
		if (cardData.Type <= CardType.MonsterCard) {
			//怪兽卡
			SetMonsterCardDisplay ();
			sprite_kuang.spriteName = "Monster_kuang";
		} else if (cardData.Type <= CardType.MagicCard) {
			//魔法卡
			SetMagicTrapCardDisplay ();
			sprite_kuang.spriteName = "magic_kuang";
		} else {
			//陷阱卡

			SetMagicTrapCardDisplay ();
			sprite_kuang.spriteName = "xianjing_kuang";
		}
		cardData.Setting (sprite_card, sprite_kuang, sprite_type);
	}

	private void SetMonsterCardDisplay ()
	{
		label_atk.gameObject.SetActive (true);
		label_def.gameObject.SetActive (true);

		// Each star past the first moves the grid 5 left. For example, Star 1 gives x 10 and Star
		// 4 gives 10 - 15 = -5.
		grid.transform.localPosition = new Vector3 (10 + (cardData.Star - 1) * -5, 70, 0);

		sprite_type.gameObject.SetActive (true);
		sprite_card.transform.localPosition = new Vector3 (1, -15, 1);
		
	}

	private void SetMagicTrapCardDisplay ()
	{
		label_atk.gameObject.SetActive (false);
		label_def.gameObject.SetActive (false);
		sprite_type.gameObject.SetActive (false);
		grid.transform.localPosition = new Vector3 ((cardData.Star - 1) * -5, 70, 0);
		sprite_card.transform.localPosition = new Vector3 (0, -2, 1);
	}
}
