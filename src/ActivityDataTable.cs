/// <summary>
/// Raw activity row. Limit and Reward are ';'-separated lists; Icon is "atlas*name".
/// </summary>
public class ActivityDataTable
{
    public SmartInt ID;
    public string Name;
    public int Type;
    public string Desc;
    public string Limit;
    public string Reward;
    public string Icon;
}
