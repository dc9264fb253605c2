/*
 * Parameterless "get_pass_level" API request; GetApiParams adds no entries to the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

internal class GetPassLevelRequest : ApiRequest
{
	public GetPassLevelRequest():base("get_pass_level")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
