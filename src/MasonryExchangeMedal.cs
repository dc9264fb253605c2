using System.Collections.Generic;

/// <summary>
/// Exchanges masonry for medals; no parameters.
/// </summary>
internal class MasonryExchangeMedal : ApiRequest
{
	public MasonryExchangeMedal():base("masonry_exchange_medal")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
