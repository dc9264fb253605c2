using System.Collections.Generic;

/// <summary>
/// Request for the melee state; the reply is a MeleeInfo. No parameters.
/// </summary>
internal class GetMeleeInfoRequest : ApiRequest
{
	public GetMeleeInfoRequest():base("get_melee_info")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
