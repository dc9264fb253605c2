/// <summary>
/// One leaderboard row as parsed from the full rank list response, with four int values.
/// </summary>
public class AllUserRankInfo
{
    public int SN { get; set; }

    public int Lv { get; set; }

    public int Rank { get; set; }

    public int Feats { get; set; }
}
