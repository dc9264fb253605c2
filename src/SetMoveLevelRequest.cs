/*
 * Builds the "set_move_level" API request; GetApiParams sends the stored level as the "level"
 * parameter string.
 */
using UnityEngine;
using System.Collections.Generic;

internal class SetMoveLevelRequest : ApiRequest
{
	private SmartInt mLevel;
	public SetMoveLevelRequest(SmartInt level):base("set_move_level")
	{
		mLevel = level;
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
		dict["level"] = mLevel.ToString();
	}
}
