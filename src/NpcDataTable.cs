/// <summary>
/// Raw NPC row read by CSVParser and copied into NpcData.
/// </summary>
public class NpcDataTable
{
    public SmartInt ID;
    public string Name;
    public SmartInt Head;
    public SmartInt Level;
    public SmartInt Hp;
}
