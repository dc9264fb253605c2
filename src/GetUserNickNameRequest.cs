using System.Collections.Generic;

/// <summary>
/// Asks for the nickname of player sn; the reply is the name as plain text.
/// </summary>
internal class GetUserNickNameRequest : ApiRequest
{
	private int mSn;
	public GetUserNickNameRequest(int sn):base("get_user_nickname")
	{
		mSn = sn;
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
		dict["sn"] = mSn.ToString();
	}
}
