using System.Collections.Generic;

/// <summary>
/// Credited top-ups as parsed from GetRechargeListRequest: list holds one gem amount per credited
/// purchase (empty while nothing is credited), Masonry the gem balance and EMasonry the gems
/// recharged in total.
/// </summary>
public class RechargeInfo
{
    public List<int> list { get; set; }
    public int Masonry { get; set; }
    public int EMasonry { get; set; }
}
