/*
 * Resets a tower's run by id; the result window parses the reply into new run info.
 */
using System.Collections;

class ResetCTRequest : ApiRequest
{

	public ResetCTRequest(SmartInt id) : base("reset_ct")
	{
		mId = id;
	}
	public override void GetApiParams(System.Collections.Generic.IDictionary<string, string> dict)
	{
		dict["id"] = mId.ToString();
	}
	public SmartInt mId;
}
