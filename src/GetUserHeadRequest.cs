using System.Collections.Generic;

/// <summary>
/// Asks for the head of player sn; the reply is the number as text.
/// </summary>
internal class GetUserHeadRequest : ApiRequest
{
	private int mSn;
	public GetUserHeadRequest(int sn):base("get_user_head")
	{
		mSn = sn;
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
		dict["sn"] = mSn.ToString();
	}
}
