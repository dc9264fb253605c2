/*
 * Invite reward screen. Open puts the user's sn into the invite label and fetches reward info with
 * GetInviteRewardInfo. Once parsed, InitAll builds one InviteItem per entry under the grid and
 * slides the window in. An error reply only opens SystemInfoWnd, so the window stays hidden.
 * DrawInviteRequest sends a single reward id as the id parameter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

    //邀请好友奖励请求
    class GetInviteRewardInfo : ApiRequest
    {
        public GetInviteRewardInfo()
            : base("get_invitereward_info")
        {
        }

        /// <summary>
        /// Adds no parameters.
        /// </summary>
        public override void GetApiParams(IDictionary<string, string> dict)
        {
        }
    }

    //领取奖励请求
    class DrawInviteRequest : ApiRequest
    {
        private int mId;
        public DrawInviteRequest(int id)
            : base("draw_invite")
        {
            mId = id;
        }

        public override void GetApiParams(IDictionary<string, string> dict)
        {
            dict["id"] = mId.ToString();
        }
    }

    public class InviteRewardInfo
    {
        public List<InviteData> invitedatas { get; set; }

        public List<InviteInfo> inviteinfos { get; set; }
    }

public class InviteWnd : Window<InviteWnd>
{
    public UIGrid grid;
    public UILabel label_invite;
    public InviteRewardInfo mInviteRewardInfo;

    //显示
    public void Open()
    {
        // The label's cached text serves as the format pattern, with sn filling its first
        // placeholder.
        label_invite.text = string.Format(label_invite.cacheText, Singleton<UserInfoManager>.instance.loginData.sn.ToString());
        Client.ExecuteEx(new GetInviteRewardInfo(), delegate(string err, Response response)
        {
            if (string.IsNullOrEmpty(response.error))
            {
                mInviteRewardInfo = response.Parse<InviteRewardInfo>();
                InitAll();
            }
            else
            {
                Window<SystemInfoWnd>.instance.Open(response.error);
            }
        });
    }

    private void InitAll()
    {
        // A null or empty list creates no items, but the window is still shown.
        if (mInviteRewardInfo != null && mInviteRewardInfo.invitedatas != null && mInviteRewardInfo.invitedatas.Count > 0)
        {
            foreach (InviteData inviteData in mInviteRewardInfo.invitedatas)
            {
                InviteItem item = InviteItem.Create(inviteData);
                item.transform.parent = grid.transform;
                // Reset after reparenting, because assigning a parent keeps the world scale and so
                // changes the local scale.
                item.transform.localScale = Vector3.one;
            }
            // Asks the grid to lay out the new children on its next update.
            grid.repositionNow = true;
        }
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Reverse);
    }

    void OnClickBack()
    {
        foreach (Transform trans in grid.transform)
        {
            // Destroyed after 0.5 s, so the items remain while the window tweens out.
            Destroy(trans.gameObject, 0.5f);
        }
        
        UIHelper.TweenPlay(gameObject, AnimationOrTween.Direction.Forward);
    }

    void OnClickShare()
    {
    }
}
