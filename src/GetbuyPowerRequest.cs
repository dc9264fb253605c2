using System.Collections.Generic;

/// <summary>
/// Buys strength with masonry; no parameters.
/// </summary>
internal class GetbuyPowerRequest : ApiRequest
{
	public GetbuyPowerRequest():base("get_buyPower")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
