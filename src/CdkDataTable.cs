/// <summary>
/// Raw gift code row; Reward is "I*N;..." like the other Exchange lists.
/// </summary>
public class CdkDataTable
{
    public SmartInt ID;
    public string Code;
    public string Reward;
}
