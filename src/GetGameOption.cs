using System.Collections.Generic;

/// <summary>
/// Request for the game options the player has opened; no parameters.
/// </summary>
internal class GetGameOption : ApiRequest
{
	public GetGameOption():base("get_game_option")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
