/// <summary>
/// A feature that opens at a player level. Tips is the feature name shown in the lock tip.
/// </summary>
public class GameOptionData
{
    public int ID { get; set; }
    public int Level { get; set; }
    public string Tips { get; set; }

    public void Deserialize(GameOptionDataTable godt)
    {
        ID = godt.ID;
        Level = godt.Level;
        Tips = godt.Tips;
    }
}
