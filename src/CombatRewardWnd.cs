/*
 * Shows the result of a level battle: a star rating and pass count, experience, gold and magic
 * chip rewards, and then any reward cards through CardRewardWnd. Open computes the stars from
 * CombatManager's current level data when it exists, stores the reward, records the win on
 * CTManager when a ctGameInfo is present, fades the panel in and starts IOpen to fill the reward
 * rows. A click calls Close, which either opens CardRewardWnd with a callback that runs the finish
 * delegate or runs the delegate at once, and then plays the closing tween.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CombatRewardWnd : Window<CombatRewardWnd>
{
	public override void OnAwkae()
	{
		base.OnAwkae();
		mCardRewardIndex = 0;
	}

    public delegate void FinishDelegate();
    FinishDelegate mFinishDelegate;
    public UILabel label_exp;
    public UILabel label_gold;
    public UILabel label_magicid;
    public UISprite sprite_magic;

    public UISprite sprite_star1;
    public UISprite sprite_star2;
    public UISprite sprite_star3;
    public UILabel label_pass;

    RewardDto mReward;
    SmartInt mCardRewardIndex;

    public override void vOnDestroy()
    {
        base.vOnDestroy();
    }

    public void Open(RewardDto reward, FinishDelegate finishDelegate)
    {
		// Without a CombatManager or level data, the whole star group is hidden and no sound
		// plays.
		if (Singleton<CombatManager>.instance != null && Singleton<CombatManager>.instance.levelData != null)
		{
			SoundManager.Singleton.PlaySound("combatwin");
			UIHelper.SetActive(sprite_star1.transform.parent.gameObject, true);
			LevelData level = Singleton<CombatManager>.instance.levelData;
			LevelInfo info = Singleton<CombatManager>.instance.levelInfo;
			sprite_star1.enabled = false;
			sprite_star2.enabled = false;
			sprite_star3.enabled = false;
			int passNum = 0;
			// The first star is shown whatever info.Num is; the second and third appear only when
			// info.Num reaches Pass2 and Pass3.
			sprite_star1.enabled = true;
			// passNum ends as the highest threshold reached. Example: Pass1 = 1, Pass2 = 3, Pass3
			// = 5 and info.Num = 4 give passNum 3, two stars, and a label of 4 on a win or 3 on a
			// loss.
			if (info.Num >= level.Pass1)
			{
				passNum = level.Pass1;
			}
			if (info.Num >= level.Pass2)
			{
				passNum = level.Pass2;
				sprite_star2.enabled = true;
			}
			if (info.Num >= level.Pass3)
			{
				passNum = level.Pass3;
				sprite_star3.enabled = true;
			}
			if (reward.win)
			{
				label_pass.text = string.Format(label_pass.cacheText, (passNum + 1).ToString());
			}
			else
			{
				label_pass.text = string.Format(label_pass.cacheText, passNum.ToString());
			}
		}
		else
		{
			UIHelper.SetActive(sprite_star1.transform.parent.gameObject, false);
		}
        mReward = reward;
		if (Singleton<CTManager>.instance.ctGameInfo != null)
		{
			Singleton<CTManager>.instance.Win = mReward.win;
		}
        mFinishDelegate = finishDelegate;
        UIHelper.FadeInPanel(gameObject);
        StartCoroutine(IOpen());
    }

    IEnumerator IOpen()
    {
        if (mReward.pr != null)
        {
           
            // Rows whose amount is zero or negative are hidden rather than showing the number.
            if (mReward.pr.exp > 0)
            {
                UIHelper.SetActive(label_exp.transform.parent.gameObject, true);
                label_exp.text = string.Format(label_exp.cacheText, mReward.pr.exp.ToString());
            }
            else
            {
                UIHelper.SetActive(label_exp.transform.parent.gameObject, false);
            }

            if (mReward.pr.gold > 0)
            {
                UIHelper.SetActive(label_gold.transform.parent.gameObject, true);
                label_gold.text = string.Format(label_gold.cacheText, mReward.pr.gold.ToString());
            }
            else
            {
                UIHelper.SetActive(label_gold.transform.parent.gameObject, false);
            }
        }

        if (mReward.mc > 0)
        {
            UIHelper.SetActive(label_magicid.transform.parent.gameObject, true);
            label_magicid.text = mReward.mc.ToString();
            sprite_magic.spriteName = RewardMail.GetMagicChip(mReward.mc);
            sprite_magic.MakePixelPerfect();
            // The sprite is first set to its native size and then halved.
            sprite_magic.transform.localScale *= 0.5f;
            // mc is cleared after display, so showing the same RewardDto again leaves the chip row
            // hidden.
            mReward.mc = 0;
        }
        else
        {
            UIHelper.SetActive(label_magicid.transform.parent.gameObject, false);
        }
        yield break;
    }

    void Close()
    {
        if (mReward.cs != null && mReward.cs.Count > 0)
        {
            // The finish delegate is deferred until CardRewardWnd has revealed every card, so the
            // caller gets one completion for the whole reward sequence.
            Window<CardRewardWnd>.instance.Open(mReward.cs, delegate ()
                {
                    if (mFinishDelegate != null)
                    {
                        mFinishDelegate();
                        mFinishDelegate = null;
                    }
                });
        }
        else
        {
            if (mFinishDelegate != null)
            {
                mFinishDelegate();
                mFinishDelegate = null;
            }
        }
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }

    void OnClick()
    {
        Debug.Log("RewardWnd OnClick");
        Close();
    }
}
