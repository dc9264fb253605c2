/*
 * Shows a card back in place of the frame and art after the normal CardShow setup.
 */
using UnityEngine;

public class CardTrap : CardShow {
	public override void OnStart ()
	{
		base.OnStart();
		sprite_kuang.gameObject.SetActive(false);
		sprite_card.gameObject.SetActive(false);
		sprite_back.enabled = true;
		sprite_back.MakePixelPerfect();
		sprite_card.gameObject.transform.localScale*=0.8f;
		sprite_back.gameObject.SetActive(true);
	}
}
