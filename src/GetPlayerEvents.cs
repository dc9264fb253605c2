using System.Collections.Generic;

/// <summary>
/// Asks for the event results of player sn.
/// </summary>
internal class GetPlayerEvents : ApiRequest
{
	private SmartInt mSn;
	public GetPlayerEvents(SmartInt sn):base("get_player_events")
	{
		mSn = sn;
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
		dict["sn"] = mSn.ToString();
	}
}
