/*
 * Request for the get_all_ctmap endpoint; it sends no parameters.
 */
using System.Collections;

class GetAllCTMapRequest : ApiRequest
{

	public GetAllCTMapRequest() : base("get_all_ctmap")
	{
		
	}

	public override void GetApiParams(System.Collections.Generic.IDictionary<string, string> dict)
	{
	}

}
