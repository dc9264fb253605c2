using System.Collections.Generic;

/// <summary>
/// Request for the world boss state; the reply is a WordBossInfo. No parameters.
/// </summary>
internal class GetWordBossInfoRequest : ApiRequest
{
	public GetWordBossInfoRequest():base("get_wordboss_info")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
