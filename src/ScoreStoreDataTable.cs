/// <summary>
/// Raw score store row with three Group text columns and a Masonry value.
/// </summary>
public class ScoreStoreDataTable
{
    public SmartInt ID;
    public string Group1;
    public string Group2;
    public string Group3;
    public SmartInt Masonry;
}
