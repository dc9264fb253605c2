/// <summary>
/// Holds the climbing-tower state shared between windows: the server's run info, the chosen tower's
/// data, and combat flags.
/// </summary>
public class CTManager :Singleton<CTManager> {

	public bool isIntoCombat = false;
	private CTGameInfo mCTGameInfo;

	public CTGameInfo ctGameInfo{
		get{
			return mCTGameInfo;
		}
		set{
			mCTGameInfo = value;
		}
	}

	private CTData mCTData;

	public CTData currentCTData{
		get{
			return mCTData;
		}
		set{
			mCTData = value;
		}
	}
	public bool Win{get;set;}
}
