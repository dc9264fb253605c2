/*
 * A reward-mail window. CheckRewardMail waits 0.5 seconds, then asks the server for mail and only
 * shows or hides the rewardBaoXiang object. Open asks again, fills the grid, and shows the window
 * only when mail exists. OnClickGet claims everything with DrawRewardMailRequest, then credits the
 * rewards from mRewardMailData. Because of that, the last fetch decides what is shown and added
 * locally.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RewardMailWnd : Window<RewardMailWnd>
{
    public UIGrid grid;
    public UILabel label_info;
    public UILabel label_weilingqucount;
    public GameObject rewardBaoXiang;
    void Start()
    {
       

        // Stays hidden until a fetch finds mail.
        UIHelper.SetActive(rewardBaoXiang, false);
    }

    public void CheckRewardMail() {
        
        StartCoroutine(DelayStart());
    }

    IEnumerator DelayStart() {
        yield return new WaitForSeconds(0.5f);
        GetRewardMailData();
    }

    public void Open() {
        Client.ExecuteEx(new GetRewardMailRequest(), (err, response) =>
        {
            if (string.IsNullOrEmpty(response.error))
            {
                Debug.Log("GetRewardMailData:" + response.data);
                if (response.data != null)
                {
                    // This overwrites the mRewardMailData that OnClickGet later reads.
                    mRewardMailData = response.Parse<RewardMailData>();
                    // With no mail the window stays hidden and the grid is left untouched.
                    if (mRewardMailData != null && mRewardMailData.list != null && mRewardMailData.list.Count>0) {
                        label_weilingqucount.text = mRewardMailData.list.Count.ToString();
                        // Max and the constant 7 fill placeholders 0 and 1 of label_info.
                        label_info.text = string.Format(label_info.cacheText, mRewardMailData.Max, 7);
                        // At most 50 rows are built, while the count label shows the full list
                        // size. So 60 mails show "60" but 50 rows.
                        for (int i = 0; i < mRewardMailData.list.Count&&i<50; i++)
                        {
                            RewardMail item = mRewardMailData.list[i];
                            RewardMailItem ri = RewardMailItem.Create(item);
                            ri.transform.parent = grid.transform;
                            ri.transform.localPosition = Vector3.zero;
                            ri.transform.localScale = Vector3.one;
                        }

                        // Asks the UIGrid to lay its new children out again.
                        grid.repositionNow = true;
                        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
                    }
                }
            }
            else
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
        });
    }

    void GetRewardMailData() {
        Client.ExecuteEx(new GetRewardMailRequest(), (err, response) =>
        {
            if (string.IsNullOrEmpty(response.error))
            {
                Debug.Log("GetRewardMailData:" + response.data);
                if (response.data != null)
                {
                    mRewardMailData = response.Parse<RewardMailData>();
                    // A non-empty list shows rewardBaoXiang, and an empty or null list hides it.
                    if (mRewardMailData.list != null && mRewardMailData.list.Count>0)
                    {
                        UIHelper.SetActive(rewardBaoXiang, true);
                    }
                    else {
                        UIHelper.SetActive(rewardBaoXiang, false);
                    }
                }
            }
            else
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
        });
    }
    RewardMailData mRewardMailData;
    void OnClickGet() {
        Window<DataLoadingWnd>.instance.Show();
        Client.ExecuteEx(new DrawRewardMailRequest(), (err, response) =>
        {
            if (string.IsNullOrEmpty(response.error))
            {
                // The rewards come from the last fetched list, not from this response.
                Window<ShowRewardWnd>.instance.ShowReward(mRewardMailData.list);
                UpdateUserInfo(mRewardMailData.list);
                foreach (Transform item in grid.transform)
                {

                    // Unity destroys at the end of the frame, so looping over grid's children
                    // while destroying them does not skip any.
                    GameObject.Destroy(item.gameObject);
                }
                // The refetch hides rewardBaoXiang once the server reports no mail left.
                GetRewardMailData();
                
                Window<DataLoadingWnd>.instance.Hide();
                Close();
                Window<UpgradeRewardWnd>.instance.CheckUpgrade();
            }
            else
            {
                Window<DataLoadingWnd>.instance.Hide();
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
        });
        
    }

    void Close() {
        foreach (Transform item in grid.transform)
        {

            // Each row is removed 0.5 seconds later, while the hide tween plays.
            GameObject.Destroy(item.gameObject,0.5f);
        }
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    
    }
    void OnClick()
    {
        Close();
    }

    void UpdateUserInfo(List<RewardMail> list) {
        foreach (var item in list)
        {
            if (item.I == (int)PropsType.Exp)
            {
                Singleton<UserInfoManager>.instance.userInfo.Exp += item.V;
            }
            else if (item.I == (int)PropsType.Gold)
            {
                Singleton<UserInfoManager>.instance.userInfo.Gold += item.V;
            }
            else if (item.I == (int)PropsType.Masonry)
            {
                Singleton<UserInfoManager>.instance.userInfo.Masonry += item.V;
            }
            else if (item.I == (int)PropsType.Strength)
            {
                Singleton<UserInfoManager>.instance.strengthInfo.Strength += item.V;
            }
            else if (item.I == (int)PropsType.Magic)
            {
                Singleton<UserInfoManager>.instance.userInfo.Magic += item.V;
            }
            else if (item.I == (int)PropsType.Card)
            {
                Singleton<UserInfoManager>.instance.cardGroupData.Cards.Add(item.V);
                Singleton<UserInfoManager>.instance.cardGroupData.NewCards.Add(item.V);
            }
            else if (item.I == (int)PropsType.Score) {
                if (Singleton<UserInfoManager>.instance.MyRankInfo != null)
                {
                    Singleton<UserInfoManager>.instance.MyRankInfo.Score += item.V;
                }
            }
        }

       
    }
}
