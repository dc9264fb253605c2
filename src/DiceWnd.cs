using UnityEngine;
using System.Collections;

/// <summary>
/// Dice roll window, the same as CoinsWnd with six faces (clips Dice1 to Dice6).
/// </summary>
public class DiceWnd : Window<DiceWnd> {

	public delegate void DiceDelegate(SmartInt val);

	private DiceDelegate mDiceDelegate;

	public Animation diceAnimation;

	private bool wait;

	private SmartInt mValue;

	/// <summary>
	/// Rolls a random result (1 to 6) immediately, then returns once the result callback has run
	/// and the close has begun.
	/// </summary>
	public IEnumerator Open(DiceDelegate diceDelegate){
		Debug.Log("DiceWnd Open");
		mDiceDelegate = diceDelegate;
		UIHelper.TweenPlay(gameObject,AnimationOrTween.Direction.Reverse);
		yield return new WaitForSeconds(0.2f);
		Dui ();
		wait = true;
		while(wait){
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);
	}

	private void Close ()
	{
		UIHelper.TweenPlay (gameObject, AnimationOrTween.Direction.Forward);
		wait = false;
	}

	private void Dui(){
		mValue = Random.Range(1, 7);
		string anim = "Dice" + mValue;
		diceAnimation.CrossFade(anim);
		float time = diceAnimation[anim].time;
		// The callback fires 2.5 s after the clip length so the player can read the result.
		Invoke ("PlayAnimationOver",time+2.5f);
	}

	/// <summary>
	/// Replays a result that is already known (1 to 6) instead of rolling a random one.
	/// </summary>
	public IEnumerator Dui(SmartInt val){
		yield return new WaitForSeconds(0.2f);
		UIHelper.TweenPlay(gameObject,AnimationOrTween.Direction.Reverse);
		mValue = val;
		string anim = "Dice" + mValue;
		diceAnimation.CrossFade(anim);
		float time = diceAnimation[anim].time;
		Invoke ("PlayAnimationOver",time+2.5f);
	}

	private void PlayAnimationOver(){
		if(mDiceDelegate!=null){
			mDiceDelegate(mValue);
		}
		Close();
	}
}
