/// <summary>
/// Holds an activity's name and icon; MainWnd fills it by parsing the activity response.
/// </summary>
public class ActivityInfo
{

	public ActivityInfo ()
	{
	}

	public string Name{get;set;}
	public SpriteInfoBase Icon{get;set;}
}
