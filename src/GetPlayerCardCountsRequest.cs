using System.Collections.Generic;

/// <summary>
/// Request for the player's card counts; the reply is a list of numbers. No parameters.
/// </summary>
internal class GetPlayerCardCountsRequest : ApiRequest
{
	public GetPlayerCardCountsRequest():base("get_player_card_counts")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
