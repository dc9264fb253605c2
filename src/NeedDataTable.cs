/// <summary>
/// Raw row for NeedData, with Reward as ';'-separated integers.
/// </summary>
public class NeedDataTable
{
    public SmartInt ID;
    public string Reward;
}
