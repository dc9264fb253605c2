using System.Collections.Generic;

/// <summary>
/// Joins the PvP room channel, whose messages come as GetPvpRoom pushes; no parameters.
/// </summary>
internal class JoinPvpRoomChannelRequest : ApiRequest
{
	public JoinPvpRoomChannelRequest():base("join_pvp_room_channel")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
