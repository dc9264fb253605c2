using System.Collections.Generic;

/// <summary>
/// The player's welfare state as parsed from get_draw_info: Pass lists the WealData IDs already
/// claimed.
/// </summary>
public class WealInfo
{
    public List<int> Pass { get; set; }
}
