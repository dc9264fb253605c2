using System.Collections.Generic;

/// <summary>
/// Leaves the PvP room; no parameters.
/// </summary>
internal class LeavePvpRoomRequest : ApiRequest
{
	public LeavePvpRoomRequest():base("leave_pvp_room")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
