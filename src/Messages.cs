// 代表一条消息的数据结构
public class Messages 
{
	/// <summary>
	/// The chat window keeps the largest of these as the since value for the next join.
	/// </summary>
	public long 	timestamp;	// 消息时间戳
	public int 		type;		// 消息类别
	public string 	user = string.Empty;		// 说话者
	public string 	msg = string.Empty;		// 消息内容
}
