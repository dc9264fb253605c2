/*
 * Builds the join_chat_channel request, which sends its stored timestamp as the since parameter in
 * decimal text.
 */
using System.Collections;
using System.Collections.Generic;

class JoinChatChannelRequest : ApiRequest
{
    long mSince; // 客户端已经收到的最后一条消息时间
	public JoinChatChannelRequest(long since)
		: base("join_chat_channel")
	{
        mSince = since;
	}

	public override void GetApiParams(IDictionary<string, string> dict)
	{
        dict["since"] = mSince.ToString();
	}
}
