/*
 * Shows a two-button dialog whose buttons run caller-supplied actions. Open sets which buttons are
 * visible and stores the callbacks. Each click runs its callback once, clears the stored callbacks
 * and tweens the dialog closed.
 */
using UnityEngine;

public class FriendZengLiWnd : Window<FriendZengLiWnd> 
{
	public delegate void ZengliDelegate();
	public delegate void LingquDelegate();
	
	public GameObject button_zeng;
	public GameObject button_ling;
	
	private ZengliDelegate delegateZengli;
	private LingquDelegate delegateLingqu;
	
	public void Open(bool zenglidisable, bool lingqudisable, ZengliDelegate onZengli, LingquDelegate onLingqu)
	{
		// True shows a button; a hidden button's callback is still stored but can't be clicked.
		button_zeng.SetActive(zenglidisable);
		button_ling.SetActive(lingqudisable);
		
		this.delegateZengli = onZengli;
		this.delegateLingqu = onLingqu;
		
		
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
	}
	
	void Close()
	{		
		this.delegateZengli = null;
		this.delegateLingqu = null;
		
		UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
	}
	
	void OnClickZengli()
	{
		if (this.delegateZengli != null)
		{
			// The callback runs before Close, so any window it opens is opened while this dialog
			// is still showing.
			this.delegateZengli();
		}
		this.delegateZengli = null;
		Close();
	}
	
	void OnClickLingqu()
	{
		if (this.delegateLingqu != null)
		{
			this.delegateLingqu();
		}
		this.delegateLingqu = null;
		Close();
	}
}
