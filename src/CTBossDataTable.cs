/// <summary>
/// Raw tower boss row; CardGroup is a ';'-separated list of card ids.
/// </summary>
public class CTBossDataTable
{
    public SmartInt ID;
    public SmartInt Head;
    public SmartInt Hp;
    public string CardGroup;
}
