using System.Collections.Generic;

/// <summary>
/// Exchanges medals for masonry; no parameters.
/// </summary>
internal class MedalExchangeMasonry : ApiRequest
{
	public MedalExchangeMasonry():base("medal_exchange_masonry")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
