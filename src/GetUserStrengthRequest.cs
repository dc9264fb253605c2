using System.Collections.Generic;

/// <summary>
/// Request for the player's strength; the reply is a StrengthInfo. No parameters.
/// </summary>
internal class GetUserStrengthRequest : ApiRequest
{
	public GetUserStrengthRequest():base("get_user_strength")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
