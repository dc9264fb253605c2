using System.Collections.Generic;

/// <summary>
/// Asks how many players are in the PvP room; the reply is the number as text.
/// </summary>
internal class PvpPlayerCountRequest : ApiRequest
{
	public PvpPlayerCountRequest():base("pvp_player_count")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
