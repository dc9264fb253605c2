using System.Collections.Generic;

/// <summary>
/// Asks for the PvP details of player sn.
/// </summary>
internal class GetPvpPlayerInfo : ApiRequest
{
	private int mSn;
	public GetPvpPlayerInfo(int sn):base("get_pvp_player_info")
	{
		mSn = sn;
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
		dict["sn"] = mSn.ToString();
	}
}
