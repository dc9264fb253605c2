/*
 * Builds the send_chatex request, which sends user, message and the chat type; the type is
 * converted to its decimal string once, at construction.
 */
using System.Collections;
using System.Collections.Generic;

class SendChatExRequest : ApiRequest
{
	string mUser;			// 说话者
	string mMsg;			// 对话
	string mType;			//私聊还是公聊
	public SendChatExRequest(string user, string msg, int type)
		: base("send_chatex")
	{
		mUser = user;
		mMsg = msg;
		mType = type.ToString();
	}

	public override void GetApiParams(IDictionary<string, string> dict)
	{
		dict["user"] = mUser;
		dict["msg"] = mMsg;
		dict["type"] = mType;
	}
}
