using System.Collections.Generic;

/// <summary>
/// Request for the user record of sn; the reply is a UserInfo. Role creation also sends the
/// chosen sex and invite, and the server makes the role.
/// </summary>
internal class GetUserInfo : ApiRequest
{
	private int mSn;
	private string mNickname;
	private string mSex;
	private string mInvite;
	public GetUserInfo(int sn, string nickname):base("get_user_info")
	{
		mSn = sn;
		mNickname = nickname;
	}
	
	public GetUserInfo(int sn, string nickname, bool sex, int invite):this(sn, nickname)
	{
		// Sex is sent as CreateRoleWnd stores it in loginData: "0" for man (true), "1" for woman.
		mSex = sex ? "0" : "1";
		mInvite = invite.ToString();
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
		dict["sn"] = mSn.ToString();
		dict["nickname"] = mNickname;
		if (mSex != null)
		{
			dict["sex"] = mSex;
			dict["invite"] = mInvite;
		}
	}
}
