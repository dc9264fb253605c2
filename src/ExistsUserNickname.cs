using System.Collections.Generic;

/// <summary>
/// Checks a nickname for role creation; an error means it cannot be used.
/// </summary>
internal class ExistsUserNickname : ApiRequest
{
	private string mNickname;
	public ExistsUserNickname(string nickname):base("exists_user_nickname")
	{
		mNickname = nickname;
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
		dict["nickname"] = mNickname;
	}
}
