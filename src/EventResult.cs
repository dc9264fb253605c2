/// <summary>
/// One of the player's melee matches as parsed from GetPlayerEvents: the two players' names.
/// </summary>
public class EventResult
{
    public string a { get; set; }
    public string b { get; set; }
}
