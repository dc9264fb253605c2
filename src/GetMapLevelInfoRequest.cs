/*
 * Parameterless "get_maplevel_info" request; MainWnd and MapWnd parse its reply into MapLevelInfo.
 */
using UnityEngine;
using System.Collections.Generic;

internal class GetMapLevelInfoRequest : ApiRequest
{
	public GetMapLevelInfoRequest():base("get_maplevel_info")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
