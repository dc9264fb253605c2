/// <summary>
/// Copies one NpcDataTable row field by field into properties; nothing is parsed, so the values
/// match the row exactly.
/// </summary>
public class NpcData
{
    public SmartInt ID { get; set; }
    public string Name { get; set; }
    public SmartInt Head { get; set; }
    public SmartInt Level { get; set; }
    public SmartInt Hp { get; set; }

    public void Deserialize(NpcDataTable ndt)
    {
        ID = ndt.ID;
        Name = ndt.Name;
        Head = ndt.Head;
        Level = ndt.Level;
        Hp = ndt.Hp;
    }
}
