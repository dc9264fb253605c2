/*
 * Builds the send_chat_msg request, which sends only the user and message parameters, with no chat
 * type.
 */
using System.Collections;
using System.Collections.Generic;

class SendChatMsgRequest : ApiRequest
{
	string mUser;			// 说话者
	string mMsg;			// 对话
	public SendChatMsgRequest(string user, string msg)
		: base("send_chat_msg")
	{
		mUser = user;
		mMsg = msg;
	}

	public override void GetApiParams(IDictionary<string, string> dict)
	{
		dict["user"] = mUser;
		dict["msg"] = mMsg;
	}
}
