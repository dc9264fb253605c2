/*
 * Result window: Open plays a sound, plays the window tween forward and shows a win or loss text;
 * the click handlers restart or quit.
 */
using UnityEngine;

public class CombatOverWnd : Window<CombatOverWnd>
{
	public UILabel label_result;
	public void Open(bool win)
	{
		SoundManager.Singleton.PlaySound(new string[]{ "combatwin" });
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
		if (win) 
		{
			label_result.text = "You Win!";
		}else
		{
			label_result.text = "You Lose!";
		}

	}

	void OnClickCombatReset()
	{
		// Reloading the active scene starts the combat again from the beginning.
		Application.LoadLevel(Application.loadedLevel);
	}

	void OnClickQuit()
	{
		Global.OnLoadMainUI();
	}

}
