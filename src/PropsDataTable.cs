/// <summary>
/// Raw props table row with an ID and a Name column.
/// </summary>
public class PropsDataTable
{
    public SmartInt ID;
    public string Name;
}
