/*
 * Parameterless "get_gonggao" API request; GetApiParams adds no entries when it fills the
 * dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

internal class GetGongGaoRequest : ApiRequest
{
	public GetGongGaoRequest():base("get_gonggao")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
