/*
 * Coroutine tip window: Open shows tipsText[index], plays the tween in reverse, sets a card sprite
 * after 0.3 s, then waits for a click and pauses 0.5 s more.
 */
using UnityEngine;
using System.Collections;

public class CombatTipsWnd : Window<CombatTipsWnd>
{

	public string[] tipsText;
	public UILabel label_say;
	/// <summary>
	/// Set by Open and cleared only by OnClick, so the coroutine keeps looping until a click
	/// arrives.
	/// </summary>
	bool wait;
	public UISprite sprite_card;

	public IEnumerator Open(int index)
	{
		wait = true;
		label_say.text = tipsText[index];
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);

		yield return new WaitForSeconds(0.3f);

		sprite_card.atlas = Singleton<AtlasPool>.instance.GetAtlas("60001");
		sprite_card.spriteName = "6003";

		while (wait) 
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);

	}

	void OnClick()
	{
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
		wait = false;
	}
}
