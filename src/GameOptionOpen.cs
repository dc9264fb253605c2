using System.Collections.Generic;

/// <summary>
/// Tells the server the game option with this ID has been opened.
/// </summary>
internal class GameOptionOpen : ApiRequest
{
	private int mId;
	public GameOptionOpen(int id):base("game_option_open")
	{
		mId = id;
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
		dict["id"] = mId.ToString();
	}
}
