/// <summary>
/// A boss on the tower route, from the server's CTGameInfo: ID is the card whose head is shown,
/// Index the position among the route tiles, counted from 0.
/// </summary>
public class CTBossIndex
{
    public SmartInt ID { get; set; }
    public SmartInt Index { get; set; }
}
