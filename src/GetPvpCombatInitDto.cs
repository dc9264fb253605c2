using System.Collections.Generic;

/// <summary>
/// Request for the PvP fight's start; the reply is the CombatInitDto JSON text. No parameters.
/// </summary>
internal class GetPvpCombatInitDto : ApiRequest
{
	public GetPvpCombatInitDto():base("get_pvp_combat_init")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
