/// <summary>
/// A feature the player has opened, as listed by GetGameOption. ID is the GameOptionData ID; a
/// reached feature with no entry has not been opened yet.
/// </summary>
public class GameOption
{
    public SmartInt ID { get; set; }
    public bool Open { get; set; }
}
