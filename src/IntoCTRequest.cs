/*
 * Enters a tower by id; the info window parses the reply into CTGameInfo.
 */
using System.Collections;

class IntoCTRequest : ApiRequest
{
	public IntoCTRequest(SmartInt id) : base("into_ct")
	{
		mId = id;
	}
	
	public override void GetApiParams(System.Collections.Generic.IDictionary<string, string> dict)
	{
		dict["id"] = mId.ToString();
	}
	public SmartInt mId;
}
