using System.Collections.Generic;

/// <summary>
/// Asks what buying strength costs; the reply is the number as text. No parameters.
/// </summary>
internal class GetbuyPowerNumRequest : ApiRequest
{
	public GetbuyPowerNumRequest():base("get_buyPowerNum")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
