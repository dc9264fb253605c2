using System.Collections.Generic;

/// <summary>
/// Request for the finished top-ups; the reply is a RechargeInfo. No parameters.
/// </summary>
internal class GetRechargeListRequest : ApiRequest
{
	public GetRechargeListRequest():base("get_recharge_list")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
