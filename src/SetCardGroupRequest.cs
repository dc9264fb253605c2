using System.Collections.Generic;
using LitJson;

/// <summary>
/// Sends the chosen card group as one JSON array in the group field.
/// </summary>
internal class SetCardGroupRequest : ApiRequest
{
	private string mGroup;
	public SetCardGroupRequest(List<SmartInt> group):base("set_cardgroup")
	{
		mGroup = JsonMapper.ToJson(group);
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
		dict["group"] = mGroup;
	}
}
