/*
 * Plays a two-outcome dice animation and reports the value through a callback. Open shows the
 * window, rolls 1 or 2 and waits on the wait flag. Dui(SmartInt) replays a given value without
 * waiting. Both schedule PlayAnimationOver 2.5 s after the clip ends; it calls the delegate and
 * closes, which clears wait.
 */
using UnityEngine;
using System.Collections;

public class CoinsWnd : Window<CoinsWnd> {

	public delegate void CoinsDelegate(SmartInt val);



	private CoinsDelegate mCoinsDelegate;

	public Animation diceAnimation;

	private bool canDice;

	private bool wait;



	private SmartInt mValue;

	public IEnumerator Open(CoinsDelegate coinsDelegate){
		Debug.Log("CoinsWnd Open");
		mCoinsDelegate = coinsDelegate;
		canDice = true;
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

	private void OnClick ()
	{

	}
	private void Dui(){
		canDice = false;
		// Each outcome occurs about half the time, and the value picks the clip: 2 plays Dice2.
		mValue = Random.value>0.5f?1:2;
		string anim = "Dice" + mValue;
		diceAnimation.CrossFade(anim);
		float time = diceAnimation[anim].length;
		Invoke ("PlayAnimationOver",time+2.5f);
	}
	/// <summary>
	/// Reports through the delegate stored by the last Open.
	/// </summary>
	public IEnumerator Dui(SmartInt val){
		yield return new WaitForSeconds(0.2f);
		UIHelper.TweenPlay(gameObject,AnimationOrTween.Direction.Reverse);
		canDice = false;
		mValue = val;
		string anim = "Dice" + mValue;
		diceAnimation.CrossFade(anim);
		float time = diceAnimation[anim].length;
		Invoke ("PlayAnimationOver",time+2.5f);
	}
	private void PlayAnimationOver(){
		if(mCoinsDelegate!=null){
			mCoinsDelegate(mValue);
		}
		Close();
	}
}
