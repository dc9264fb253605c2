/// <summary>
/// Raw player table row whose columns CSVParser fills as SmartInt values.
/// </summary>
public class PlayerDataTable
{
    public SmartInt ID;
    public SmartInt Exp;
    public SmartInt Hp;
    public SmartInt Count;
    public SmartInt Cost;
    public SmartInt Limit;
}
