using System.Collections;
using System.Collections.Generic;

	
class DrawRewardMailRequest : ApiRequest
	{
		/// <summary>
		/// The base constructor gets the action name, and the empty GetApiParams adds nothing to
		/// the request.
		/// </summary>
		public DrawRewardMailRequest():base("draw_reward_mail")
		{

		}

		public override void  GetApiParams (IDictionary<string, string> dict)
		{

		}
	}


public class RewardMailData {
    public List<RewardMail> list { get; set; }
    /// <summary>
    /// RewardMailWnd puts Max into the first placeholder of label_info.
    /// </summary>
    public int Max { get; set; }
}

public class RewardMail {
    public string Str { get; set; }
    public int I { get; set; }
    public int V { get; set; }

    /// <summary>
    /// Ids 1 to 7 return a fixed sprite name, and any other id returns an empty string.
    /// </summary>
    public static string GetPropsIcon(int id) {
        switch (id) {
            case 1:
                return "star";
            case 2:
                return "gold";
            case 3:
                return "zuanshi";
            case 4:
                return "shandian";
            case 5:
                return "shouji";
            case 6:
                return "cardBackIcon";
            case 7:
                return "E_4";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Ids 1 to 9 return id + 20 as text, so 4 gives "24". Any other id, including 0 or a negative
    /// one, falls back to "21", the same result as id 1.
    /// </summary>
    public static string GetMagicChip(int id)
    {
        switch (id) {
            case 1:
                return "21";
            case 2:
                return "22";
            case 3:
                return "23";
            case 4:
                return "24";
            case 5:
                return "25";
            case 6:
                return "26";
            case 7:
                return "27";
            case 8:
                return "28";
            case 9:
                return "29";
            default:
                return "21";
        }
    }
    /// <summary>
    /// Id n from 1 to 6 reads propsName[n - 1] on the MainMonoBehavior window, so 3 reads
    /// propsName[2]. Any other id returns an empty string without touching the array.
    /// </summary>
    public static string GetPropsName(int id) {
        switch (id)
        {
            case 1:
                return Window<MainMonoBehavior>.instance.propsName[0];
            case 2:
                return Window<MainMonoBehavior>.instance.propsName[1];
            case 3:
                return Window<MainMonoBehavior>.instance.propsName[2];
            case 4:
                return Window<MainMonoBehavior>.instance.propsName[3];
            case 5:
                return Window<MainMonoBehavior>.instance.propsName[4];
            case 6:
                return Window<MainMonoBehavior>.instance.propsName[5];
            default:
                return string.Empty;
        }
    }
}
