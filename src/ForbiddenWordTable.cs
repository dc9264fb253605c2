/// <summary>
/// Raw forbidden word row.
/// </summary>
public class ForbiddenWordTable
{
    public SmartInt ID;
    public string Word;
}
