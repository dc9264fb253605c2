/*
 * Shows a ranked battle's result: stars and pass count from the current level, changes in feats
 * and score, and a magic chip reward, then passes any reward cards to CardRewardWnd. Open fills
 * the star group from CombatManager when level data exists, stores the reward, records the win on
 * CTManager when a ctGameInfo exists, plays the opening tween and starts IOpen. A click calls
 * Close, which defers the finish delegate to CardRewardWnd when there are cards or runs it
 * directly, and then plays the closing tween.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class RankCombatRewardWnd : Window<RankCombatRewardWnd>
{
	public override void OnAwkae()
	{
		base.OnAwkae();
		mCardRewardIndex = 0;
	}

    public delegate void FinishDelegate();
    FinishDelegate mFinishDelegate;
    public UILabel label_feats;
    public UILabel label_score;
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
		if (Singleton<CombatManager>.instance != null && Singleton<CombatManager>.instance.levelData != null)
		{
			SoundManager.Singleton.PlaySound("combatwin");
			UIHelper.SetActive(sprite_star1.transform.parent.gameObject, true);
			LevelData level = Singleton<CombatManager>.instance.levelData;
			LevelInfo info = Singleton<CombatManager>.instance.levelInfo;
			sprite_star1.enabled = false;
			sprite_star2.enabled = false;
			sprite_star3.enabled = false;
			// Each star here needs its own threshold, so below Pass1 no star shows and num stays
			// 0. Example: Pass1 = 2, Pass2 = 4, Pass3 = 6 with info.Num = 1 give no stars and a
			// label of 1 on a win.
			int num = 0;
			if (info.Num >= level.Pass1)
			{
				num = level.Pass1;
				sprite_star1.enabled = true;
			}
			if (info.Num >= level.Pass2)
			{
				num = level.Pass2;
				sprite_star2.enabled = true;
			}
			if (info.Num >= level.Pass3)
			{
				num = level.Pass3;
				sprite_star3.enabled = true;
			}
			if (reward.win)
			{
				label_pass.text = string.Format(label_pass.cacheText, (num + 1).ToString());
			}
			else
			{
				label_pass.text = string.Format(label_pass.cacheText, num.ToString());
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
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
        StartCoroutine(IOpen());
    }

    IEnumerator IOpen()
    {
        if (mReward.rr != null)
        {
            // feats of zero or more get a plus sign, so 0 shows as +0 and -3 as -3; score gets one
            // only when positive, so a zero score shows as 0.
            if (mReward.rr.feats >= 0)
            {
                label_feats.text = string.Format(label_feats.cacheText, "+" + mReward.rr.feats.ToString());
            }
            else
            {
                label_feats.text = string.Format(label_feats.cacheText, mReward.rr.feats.ToString());
            }

            if (mReward.rr.score > 0)
            {
                label_score.text = string.Format(label_score.cacheText, "+" + mReward.rr.score.ToString());
            }
            else
            {
                label_score.text = string.Format(label_score.cacheText, mReward.rr.score.ToString());
            }
        }

        if (mReward.mc > 0)
        {
            UIHelper.SetActive(label_magicid.transform.parent.gameObject, true);
            label_magicid.text = mReward.mc.ToString();
            sprite_magic.spriteName = RewardMail.GetMagicChip(mReward.mc);
            // Clearing mc after display means that showing the same RewardDto again hides the chip
            // row.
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
            // The finish delegate runs only after CardRewardWnd has revealed every card.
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
