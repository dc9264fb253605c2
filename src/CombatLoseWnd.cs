/*
 * Loss screen: calls StopMusicPlaySource with "combatlose", fades in, and on click runs the finish
 * callback once and hides. RankOverOpen also shows rankOver.
 */
using UnityEngine;

public class CombatLoseWnd : Window<CombatLoseWnd> {

	public delegate void FinishDelegate();

	private FinishDelegate mFinishDelegate;

	public GameObject rankOver;
	public override void OnAwkae ()
	{
		base.OnAwkae ();
		UIHelper.SetActive(rankOver,false);
	}
	public void Open(FinishDelegate finishDelegate){
		SoundManager.Singleton.StopMusicPlaySource("combatlose");
		mFinishDelegate = finishDelegate;
		UIHelper.FadeInPanel(gameObject);
	}
	public void RankOverOpen(FinishDelegate finishDelegate){
		Open(finishDelegate);
		UIHelper.SetActive(rankOver,true);

	}

	private void OnClick(){
		if(mFinishDelegate!=null){
			mFinishDelegate();
			// Cleared so that repeated clicks do not call the callback again.
			mFinishDelegate = null;
		}
		UIHelper.TweenPlay(gameObject,AnimationOrTween.Direction.Forward);
	}
}
