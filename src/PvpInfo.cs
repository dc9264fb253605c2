/// <summary>
/// The player's own PvP record as parsed from get_pvp_info. PvpRoomWnd copies it into its
/// PvpPlayerInfo for the local side of the room.
/// </summary>
public class PvpInfo
{
    public SmartInt Win { get; set; }
    public SmartInt Count { get; set; }
    public SmartInt Medal { get; set; }
}
