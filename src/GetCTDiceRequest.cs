/*
 * Request for the get_ct_dice endpoint, sent without any parameters.
 */
using System.Collections;

class GetCTDiceRequest : ApiRequest
{
	
	public GetCTDiceRequest() : base("get_ct_dice")
	{

	}
	
	public override void GetApiParams(System.Collections.Generic.IDictionary<string, string> dict)
	{
	}
}
