using System.Collections.Generic;

/// <summary>
/// Clears the new mark of the card with this ID.
/// </summary>
internal class CannelNewCard : ApiRequest
{
	private int mId;
	public CannelNewCard(int id):base("cannel_new_card")
	{
		mId = id;
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
		dict["id"] = mId.ToString();
	}
}
