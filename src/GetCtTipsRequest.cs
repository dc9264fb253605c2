/*
 * Parameterless "get_ct_tips" request; MainWnd parses its reply as an integer for autoTips.
 */
using UnityEngine;
using System.Collections.Generic;

internal class GetCtTipsRequest : ApiRequest
{
	public GetCtTipsRequest():base("get_ct_tips")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
