/// <summary>
/// Raw dialogue row; Icon holds "atlas*name" text that SayData parses.
/// </summary>
public class SayDataTable
{
    public SmartInt ID;
    public string Name;
    public string Say;
    public string Icon;
    public SmartInt Pos;
}
