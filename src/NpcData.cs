/// <summary>
/// Plain copy of the NPC row with no parsing.
/// </summary>
public class NpcData
{
    public SmartInt ID { get; set; }
    public string Name { get; set; }
    public SmartInt Head { get; set; }
    public SmartInt Level { get; set; }
    public SmartInt Hp { get; set; }

    public void Deserialize(NpcDataTable sdt)
    {
        ID = sdt.ID;
        Name = sdt.Name;
        Head = sdt.Head;
        Level = sdt.Level;
        Hp = sdt.Hp;
    }
}
