/*
 * Parameterless "get_IsHaveActivity" request, sent by MainWnd.getActivity; GetApiParams adds
 * nothing to the dictionary.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

internal class GetActivityInfoRequest : ApiRequest
{
	public GetActivityInfoRequest():base("get_IsHaveActivity")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
