/*
 * Builds the "cannel_newlevel_tips" API request; GetApiParams sends the stored level as the
 * "level" parameter string.
 */
using UnityEngine;
using System.Collections.Generic;

internal class CannelNewLevelTips : ApiRequest
{
	private SmartInt mLevel;
	public CannelNewLevelTips(SmartInt level):base("cannel_newlevel_tips")
	{
		mLevel = level;
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
		dict["level"] = mLevel.ToString();
	}
}
