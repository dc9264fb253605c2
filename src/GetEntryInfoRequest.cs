using System.Collections.Generic;

/// <summary>
/// Request for the entry (melee sign-up) state; the reply is an EntryInfo. No parameters.
/// </summary>
internal class GetEntryInfoRequest : ApiRequest
{
	public GetEntryInfoRequest():base("get_entry_info")
	{
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
