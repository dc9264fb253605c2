/// <summary>
/// One rival as parsed from get_rivals. It is the same record as a ranking row, so it only gives
/// that shape the name RankWnd uses.
/// </summary>
public class UserRankInfo : AllUserRankInfo
{
}
