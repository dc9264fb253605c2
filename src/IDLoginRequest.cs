using System.Collections.Generic;

/// <summary>
/// Signs in by account name; the reply is the account's LoginData (an empty nickname means no
/// role yet).
/// </summary>
internal class IDLoginRequest : ApiRequest
{
	private string mUser;
	public IDLoginRequest(string user):base("id_login")
	{
		mUser = user;
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
		dict["user"] = mUser;
	}
}
