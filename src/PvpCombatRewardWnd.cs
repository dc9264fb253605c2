/*
 * Shows the medal count from a PvP battle reward and runs the caller's finish delegate on click.
 * Open stores the reward and the delegate, plays the opening tween and starts IOpen, which writes
 * the medal label only when pvpr is present. Close plays the closing tween first and then calls
 * the delegate once, clearing it.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class PvpCombatRewardWnd : Window<PvpCombatRewardWnd>
{
	public override void OnAwkae()
	{
		base.OnAwkae();
		mCardRewardIndex = 0;
	}

    public delegate void FinishDelegate();
    FinishDelegate mFinishDelegate;
    public UILabel label_medal;
    RewardDto mReward;
    SmartInt mCardRewardIndex;

    public override void vOnDestroy()
    {
        base.vOnDestroy();
    }

    public void Open(RewardDto reward, FinishDelegate finishDelegate)
    {
        mReward = reward;
        mFinishDelegate = finishDelegate;
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
        StartCoroutine(IOpen());
    }

    IEnumerator IOpen()
    {
        if (mReward.pvpr != null)
        {
            label_medal.text = mReward.pvpr.Medal.ToString();
        }
        yield break;
    }

    void Close()
    {
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
        if (mFinishDelegate != null)
        {
            mFinishDelegate();
            mFinishDelegate = null;
        }
    }

    void OnClick()
    {
        Debug.Log("RewardWnd OnClick");
        Close();
    }
}
