/*
 * Builds the leave_chat_channel request, which sends no parameters.
 */
using System.Collections;
using System.Collections.Generic;

class LeaveChatChannelRequest : ApiRequest
{
	public LeaveChatChannelRequest() : base("leave_chat_channel") { }
	public override void GetApiParams(IDictionary<string, string> dict)
	{
	}
}
