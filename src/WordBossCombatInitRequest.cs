using System.Collections.Generic;

/// <summary>
/// Starts a world boss fight; the reply is the CombatInitDto JSON text. No parameters.
/// </summary>
internal class WordBossCombatInitRequest : ApiRequest
{
	public WordBossCombatInitRequest():base("wordboss_combat_init")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
