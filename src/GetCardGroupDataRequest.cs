using System.Collections.Generic;

/// <summary>
/// Request for the player's cards and card group; the reply is a CardGroupData. No parameters.
/// </summary>
internal class GetCardGroupDataRequest : ApiRequest
{
	public GetCardGroupDataRequest():base("get_cardgroup_data")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
