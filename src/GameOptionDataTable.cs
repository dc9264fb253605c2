/// <summary>
/// Raw game option row: the player level that opens a feature, and the feature's name.
/// </summary>
public class GameOptionDataTable
{
    public int ID;
    public int Level;
    public string Tips;
}
