using System.Collections.Generic;
using UnityEngine;

public class ShowRewardWnd : Window<ShowRewardWnd>
{
    public Transform panel;
    List<PropsReward> mRewards = new List<PropsReward>();

    public void ShowReward(List<RewardMail> list) {
        foreach (var item in list)
        {
            PropsReward p = new PropsReward();
            p.I = item.I;
            p.V = item.V;
            mRewards.Add(p);
        }
    }

    public void ShowReward(List<PropsReward> list)
    {
        mRewards.AddRange(list);
    }

    public void ShowReward(PropsReward pr) {
        mRewards.Add(pr);
    }
    float time = 0;
    /// <summary>
    /// Time counts only while the queue is non-empty. Each spawn resets it, so three queued rewards
    /// appear about 0.3 seconds apart, and the first also waits 0.3 seconds.
    /// </summary>
    void LateUpdate()
    {
        if (mRewards.Count <= 0) return;
        time += Time.deltaTime;
        if (time > 0.3f)
        {
            PropsReward p = mRewards[0];
            ShowRewardItem sri = ShowRewardItem.Create(p);
            sri.transform.parent = panel;
            sri.transform.localPosition = new Vector3(0, -100, 0);
            sri.transform.localScale = Vector3.one;
            time = 0;
            // p was just read from index 0, so Remove takes that entry off the front.
            mRewards.Remove(p);
        }
    }
}
