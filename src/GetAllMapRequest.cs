/*
 * Parameterless "get_allmap" API request; GetApiParams leaves the parameter dictionary unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

internal class GetAllMapRequest : ApiRequest
{
	public GetAllMapRequest():base("get_allmap")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
