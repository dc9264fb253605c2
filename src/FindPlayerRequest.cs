using System.Collections.Generic;

/// <summary>
/// Starts looking for a PvP rival; the pair comes as a GetPvpRoom push. No parameters.
/// </summary>
internal class FindPlayerRequest : ApiRequest
{
	public FindPlayerRequest():base("find_player")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
