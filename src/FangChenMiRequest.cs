using System.Collections.Generic;

/// <summary>
/// Reports the online seconds for the play-time limit. Type 0 starts tracking (the reply is the
/// seconds already used), 1 updates, 2 quits.
/// </summary>
internal class FangChenMiRequest : ApiRequest
{
	private int mTime;
	private int mType;
	public FangChenMiRequest(int time, int type):base("fangchenmi")
	{
		mTime = time;
		mType = type;
	}
	
	public override void GetApiParams(IDictionary<string, string> dict)
	{
		dict["time"] = mTime.ToString();
		dict["type"] = mType.ToString();
	}
}
