using System.Collections.Generic;

/// <summary>
/// Asks for the cards of player sn; the reply is an EventPlayerInfo.
/// </summary>
internal class GetPlayerCards : ApiRequest
{
	private int mSn;
	public GetPlayerCards(int sn):base("get_player_cards")
	{
		mSn = sn;
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
		dict["sn"] = mSn.ToString();
	}
}
