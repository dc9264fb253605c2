using System.Collections.Generic;

/// <summary>
/// Request for the mystery reward cards; the reply is a list of card ids. No parameters.
/// </summary>
internal class GetShenmijiangliRequest : ApiRequest
{
	public GetShenmijiangliRequest():base("get_shenmijiangli")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
