/*
 * Presents rewards as a series of panels that slide in from the right and leave to the left on
 * each click: first experience and gold, then a magic chip, then each reward card in turn. Open
 * resets the state, sets the result text and starts IOpen, which picks the first panel. Each click
 * after a panel has arrived runs IOnClick, which slides that panel out and either shows the next
 * reward or, once over is set, closes the window and runs the finish delegate.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class RewardWnd : Window<RewardWnd>
{
	public override void OnAwkae()
	{
		base.OnAwkae();
		mCardRewardIndex = 0;
	}

    public delegate void FinishDelegate();
    FinishDelegate mFinishDelegate;
    public GameObject frame_reward1;
    public GameObject frame_reward2;
    public GameObject frame_reward3;
    public UILabel label_exp;
    public UILabel label_gold;
    public UISprite sprite_card;
    public UILabel label_name;
    public UILabel label_result;
    public UILabel label_magicid;
    public UISprite sprite_magic;

    RewardDto mReward;
    SmartInt mCardRewardIndex;
    /// <summary>
    /// True while a panel is sliding in; OnClick ignores clicks during that second.
    /// </summary>
    bool showing = false;
    /// <summary>
    /// Set when nothing is left to show; the next IOnClick then disables the collider and closes
    /// instead of advancing.
    /// </summary>
    bool over = false;
    GameObject currentPanel;

    public override void vOnDestroy()
    {
        base.vOnDestroy();
    }

    public void Open(RewardDto reward, FinishDelegate finishDelegate)
    {
        // Re-enabled here because the previous close switched it off.
        collider.enabled = true;
        over = false;
        mCardRewardIndex = 0;
        if (label_result != null && label_result.gameObject.activeSelf)
        {
            if (reward.win)
            {
                label_result.text = "You Win!";
            }
            else
            {
                label_result.text = "You Lose!";
            }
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
        // Frames one and two are parked at x = 2000 before the first panel slides in.
        yield return new WaitForSeconds(0.5f);
        frame_reward1.transform.localPosition = new Vector3(2000, 0, 0);
        frame_reward2.transform.localPosition = new Vector3(2000, 0, 0);
        // Example: with pr set, mc = 2 and one card, the clicks show frame 1, then the chip on
        // frame 3, then the card on frame 2, and the next click closes.
        if (mReward.pr != null)
        {
            label_exp.text = string.Format(label_exp.cacheText, mReward.pr.exp.ToString());
            label_gold.text = string.Format(label_gold.cacheText, mReward.pr.gold.ToString());
            StartCoroutine(IShowReward(frame_reward1));
        }
        else if (mReward.mc > 0)
        {
            label_magicid.text = mReward.mc.ToString();
            mReward.mc = 0;
            StartCoroutine(IShowReward(frame_reward3));
        }
        else if (mReward.cs != null && mReward.cs.Count > 0)
        {
            CheckCardReward();
        }
        else
        {
            // With no reward of any kind, a panel showing zero experience and gold appears and
            // over is set, so the first click closes.
            over = true;
            label_exp.text = string.Format(label_exp.cacheText, 0);
            label_gold.text = string.Format(label_gold.cacheText, 0);
            StartCoroutine(IShowReward(frame_reward1));
        }

    }

    void CheckCardReward()
    {
        if (mReward.cs != null && mReward.cs.Count > 0 && mCardRewardIndex < mReward.cs.Count)
        {
            CardData data = CardDataManager.Instance.GetNewItem(mReward.cs[mCardRewardIndex]);
            // A card id with no data is skipped without showing a panel, leaving currentPanel on the
            // previous panel.
            if (data != null)
            {
                sprite_card.spriteName = data.GetIconName();
                label_name.text = data.Name;
                StartCoroutine(IShowReward(frame_reward2));
            }
            // The index advances even when the card has no data.
            mCardRewardIndex += 1;
        }
        else
        {
            // Past the last card, IOnClick is started without a click, so the current panel slides
            // out and the window closes.
            over = true;
            StartCoroutine(IOnClick());
        }
    }

    void Close()
    {
        frame_reward1.transform.localPosition = new Vector3(2000, 0, 0);
        frame_reward2.transform.localPosition = new Vector3(2000, 0, 0);
        if (mFinishDelegate != null)
        {
            mFinishDelegate();
            mFinishDelegate = null;
        }
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }

    IEnumerator IShowReward(GameObject panel)
    {
        currentPanel = panel;
        showing = true;
        iTween.MoveTo(panel, iTween.Hash("position", Vector3.zero, "time", 1f, "islocal", true));
        yield return new WaitForSeconds(1);
        showing = false;
    }

    void OnClick()
    {
        Debug.Log("RewardWnd OnClick");
        if (showing || currentPanel == null)
        {
            return;
        }
        StartCoroutine(IOnClick());
    }

    IEnumerator IOnClick()
    {
        iTween.MoveTo(currentPanel, iTween.Hash("position", new Vector3(-2000, 0, 0), "time", 0.5f, "islocal", true));
        if (over)
        {
            collider.enabled = false;
            yield return new WaitForSeconds(0.5f);
            Close();
            yield break;
        }

        // mc is cleared when the chip is shown, so it is offered at most once and later clicks go
        // on to the cards.
        if (mReward.mc > 0)
        {
            label_magicid.text = mReward.mc.ToString();
            mReward.mc = 0;
            StartCoroutine(IShowReward(frame_reward3));
        }
        else
        {
            CheckCardReward();
        }
    }
}
