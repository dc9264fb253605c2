using System.Collections.Generic;

/// <summary>
/// Confirms the PvP match that was found; no parameters.
/// </summary>
internal class FindPlayerSuccessRequest : ApiRequest
{
	public FindPlayerSuccessRequest():base("find_player_success")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
